/*
 * Tests how the A/B helper puts a user in a price group and keeps that group in the registry. A
 * new user in an open test of this platform is drawn by the test's weights, and a group already
 * stored is read back instead of drawn. Closed tests, tests for other platforms and old users get
 * Default. xUnit makes a new instance for each test, so the constructor's reset and Initialize run
 * before every one.
 */
using System;
using Microsoft.Win32;
using TorlaVex.Common.Enums;
using Wallpaper.ABTest.Group;
using Xunit;
using AB = Wallpaper.ABTest.ABTest;

namespace Wallpaper.Tests
{
    /// <summary>
    /// ABTest with the A/B configuration of TestStorage (OpenTest: Official, weights Contrast 1 / Default 0;
    /// ClosedTest; StoreTest for another platform), on Mono's registry as the program uses it.
    /// </summary>
    public class ABTestTests
    {
        public ABTestTests()
        {
            // The A/B configuration comes from ABGroup.json in the test storage, so that file must
            // be written before Initialize reads it.
            TestStorage.Use();
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\TorlaVex\DynamicWallpaper"))
            {
                // Clearing the three stored groups keeps a group drawn in one test from deciding
                // the next; the false argument lets a missing value pass without throwing.
                foreach (var name in new[] { "OpenTest", "ClosedTest", "StoreTest" }) key.DeleteValue(name, false);
            }
            AB.Initialize(DataServicesPlatform.Official);
        }

        /// <summary>
        /// Gives the group string stored for a test, or null when none is stored.
        /// </summary>
        static object Stored(string testName) => Registry.GetValue(AB.RegPath, testName, null);

        [Fact]
        public void ANewUserInAnOpenTestIsDrawnByWeightAndKeepsTheGroup()
        {
            // Contrast has weight 1 and Default 0, so the draw can only land on Contrast.
            Assert.Equal(PriceTestGroup.Contrast, AB.NewUserGetRoleGroup<PriceTestGroup>("OpenTest", true));
            Assert.Equal("Contrast", Stored("OpenTest"));
        }

        [Fact]
        public void AStoredGroupWinsOverTheDraw()
        {
            // The stored name is matched to the enum without regard to case: "newprice2" gives
            // NewPrice2.
            Registry.SetValue(AB.RegPath, "OpenTest", "newprice2");
            Assert.Equal(PriceTestGroup.NewPrice2, AB.NewUserGetRoleGroup<PriceTestGroup>("OpenTest", true));

            // A stored name that is no member of the enum gives Default rather than a new draw.
            Registry.SetValue(AB.RegPath, "OpenTest", "NoSuchGroup");
            Assert.Equal(PriceTestGroup.Default, AB.NewUserGetRoleGroup<PriceTestGroup>("OpenTest", true));
        }

        [Fact]
        public void AClosedTestAnotherPlatformOrAnOldUserGetsTheDefaultStored()
        {
            Assert.Equal(PriceTestGroup.Default, AB.NewUserGetRoleGroup<PriceTestGroup>("ClosedTest", true));
            Assert.Equal("Default", Stored("ClosedTest"));
            Assert.Equal(PriceTestGroup.Default, AB.NewUserGetRoleGroup<PriceTestGroup>("StoreTest", true));
            Assert.Equal("Default", Stored("StoreTest"));
            // An old user (false) gets Default even in the open test that draws Contrast for a new
            // user.
            Assert.Equal(PriceTestGroup.Default, AB.NewUserGetRoleGroup<PriceTestGroup>("OpenTest", false));
        }

        [Fact]
        public void CallingBeforeInitializeThrows()
        {
            // The next test's constructor initialises again, so clearing the flag here affects
            // only this test.
            AB.IsInitialize = false;
            Assert.Throws<Exception>(() => AB.NewUserGetRoleGroup<PriceTestGroup>("OpenTest", true));
        }
    }
}
