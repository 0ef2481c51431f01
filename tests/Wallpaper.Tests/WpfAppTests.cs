/*
 * Exercises the WPF app's view models and models against the storage prepared by TestStorage.Use,
 * which every test constructor calls. Tests that change shared data sources, tags or settings undo
 * the change in finally blocks, because DataSourceHelper's lists and the settings are shared
 * across tests. The settings test reads values back in a second AppDomain to show they come from
 * persisted storage rather than memory; the others cover search, random previews, carousel
 * removal, price text, local history and the feedback command.
 */
using System;
using System.Linq;
using TorlaVex.Common.Enums;
using TorlaVex.Payment.Model;
using Wallpaper.DataSource.Helper;
using Wallpaper.DataSource.Model;
using Wallpaper.Helpers;
using Wallpaper.Models;
using Wallpaper.ViewModels;
using Xunit;

namespace Wallpaper.Tests
{
    /// <summary>
    /// The WPF app's classes that load without WPF (under Mono), as the app joins them.
    /// </summary>
    public class WpfAppTests
    {
        public WpfAppTests()
        {
            TestStorage.Use();
        }

        [Fact]
        public void SettingsReachTheSettingsFileAndSurviveARestart()
        {
            var config = new ConfigViewModel();
            // The original values are kept so the finally block can restore them whether or not
            // the asserts pass.
            var (autoLockTime, useWallpaper) = (config.AutoLockTime, config.IsAutoUseWallpaper);
            try
            {
                // Adding 7 guarantees a value different from the stored one, so a pass cannot come
                // from an unchanged setting.
                config.AutoLockTime = autoLockTime + 7;
                config.IsAutoUseWallpaper = !useWallpaper;

                // A new AppDomain with the same setup has its own statics, so a ConfigViewModel
                // created there can only see values that were written out.
                var restart = AppDomain.CreateDomain("restart", null, AppDomain.CurrentDomain.SetupInformation);
                // ReadSettings runs inside the other domain and hands its results back through
                // SetData, which GetData then reads here.
                restart.DoCallBack(ReadSettings);
                Assert.Equal(autoLockTime + 7, restart.GetData("AutoLockTime"));
                Assert.Equal(!useWallpaper, restart.GetData("IsAutoUseWallpaper"));
                AppDomain.Unload(restart);
            }
            finally
            {
                config.AutoLockTime = autoLockTime;
                config.IsAutoUseWallpaper = useWallpaper;
            }
        }

        /// <summary>
        /// Static so DoCallBack can run it in the other domain without carrying this test instance
        /// along.
        /// </summary>
        static void ReadSettings()
        {
            var config = new ConfigViewModel();
            AppDomain.CurrentDomain.SetData("AutoLockTime", config.AutoLockTime);
            AppDomain.CurrentDomain.SetData("IsAutoUseWallpaper", config.IsAutoUseWallpaper);
        }

        [Fact]
        public void SearchFindsTheKeywordInNamesAndTags()
        {
            // Giving Sea a tag creates a match that exists only in tags; the finally block sets
            // Tags back to null.
            var tagged = DataSourceHelper.OssDS.WallpaperModels.First(w => w.GUID == TestStorage.Sea);
            tagged.Tags = new[] { "ocean" };
            try
            {
                // Partial keywords match: "Sk" finds only Sky and "oce" only Sea through its tag,
                // with the same 0 and 20 arguments in every call.
                Assert.Equal(new[] { TestStorage.Sky }, Models.Wallpaper.GetPreviewWallpaperFromInternet("Sk", 0, 20).Result.Select(w => w.GUID));
                Assert.Equal(new[] { TestStorage.Sea }, Models.Wallpaper.GetPreviewWallpaperFromInternet("oce", 0, 20).Result.Select(w => w.GUID));
                Assert.Empty(Models.Wallpaper.GetPreviewWallpaperFromInternet("forest", 0, 20).Result);
            }
            finally
            {
                tagged.Tags = null;
            }
        }

        [Fact]
        public void TheLockScreenGetsRandomPreviewsOnlyOfTheAskedType()
        {
            // Five results drawn from two pictures means repeats occur, so each result is checked
            // for membership rather than distinctness.
            var pictures = Models.Wallpaper.GetRandomPreviewWallpaperFormInternet(Infrastructure.Enum.WallpaperType.Picture, 5).Result;
            Assert.Equal(5, pictures.Length);
            Assert.All(pictures, w => Assert.Contains(w.GUID, new[] { TestStorage.Sky, TestStorage.Sea }));
            // The storage holds no dynamic wallpaper.
            Assert.Empty(Models.Wallpaper.GetRandomPreviewWallpaperFormInternet(Infrastructure.Enum.WallpaperType.Video, 5).Result);
        }

        [Fact]
        public void RemovingTheCurrentCarouselWallpaperShowsTheNextOne()
        {
            var guids = new[] { "carousel-a", "carousel-b", "carousel-c" };
            DataSourceHelper.LocalDS.WallpaperModels.AddRange(guids.Select(g => new WallpaperDescriptionJsonModel { GUID = g, Name = g }));
            try
            {
                var carousel = new CarouselWallpaper();
                var wallpapers = guids.Select(g => Models.Wallpaper.GetWallpaperByGUID(g).Result).ToArray();
                foreach (var wallpaper in wallpapers) carousel.InitialLoadingWallpaper(wallpaper);

                // Index and current wallpaper are set together so the carousel starts on the
                // middle item of a, b, c.
                carousel.CurrentIndex = 1;
                carousel.CurrentWallpaper = wallpapers[1];
                carousel.RemoveWallpaper("carousel-b");
                Assert.Same(wallpapers[2], carousel.CurrentWallpaper);

                // After b is removed the list is a, c with c current; removing c, now the last
                // item, wraps to a.
                carousel.RemoveWallpaper("carousel-c");
                Assert.Same(wallpapers[0], carousel.CurrentWallpaper);
            }
            finally
            {
                DataSourceHelper.LocalDS.WallpaperModels.RemoveAll(w => guids.Contains(w.GUID));
            }
        }

        [Fact]
        public void PlansShowTheirPricePerDayOrTheirSaving()
        {
            // Worked numbers: the day plan shows 3 per day; the month plan costs 30 × 0.5 = 15,
            // shown as 0.5 per day, which is 15 over 30 days; the eternal plan shows its original
            // 199 and saves 199 × 0.5 = 99.5.
            var day = new PriceModel(new PrivilegeItem { Category = PrivilegeCategory.Temporary, OriginalPrice = 3, Discount = 1 });
            var month = new PriceModel(new PrivilegeItem { Category = PrivilegeCategory.Month, OriginalPrice = 30, Discount = 0.5 });
            var eternal = new PriceModel(new PrivilegeItem { Category = PrivilegeCategory.Eternal, OriginalPrice = 199, Discount = 0.5 });

            Assert.Equal(("一天会员", "仅3元/天", ""), (day.VipCategory, day.Promotion, day.SaveString));
            Assert.Equal(("月会员", "仅0.5元/天", "", 15d), (month.VipCategory, month.Promotion, month.SaveString, month.Price));
            Assert.Equal(("永久会员", "原价199元", "已省99.5元"), (eternal.VipCategory, eternal.Promotion, eternal.SaveString));
        }

        [Fact]
        public void ASetWallpaperIsKeptInMyWallpapersHistory()
        {
            var wallpaper = Models.Wallpaper.GetWallpaperByGUID(TestStorage.Sea).Result;
            Assert.False(wallpaper.IsLocalSaved);
            // Preview and 1080P downloads both finish before the wallpaper is saved locally.
            wallpaper.DownloadWallpaperPreview().Wait();
            wallpaper.DownloadWallpaperFully_1080P().Wait();
            try
            {
                wallpaper.SetWallpaperAsLocal();
                // Called twice so history must still hold Sea once; Single throws on a duplicate.
                wallpaper.SetWallpaperAsLocal();

                var history = Models.Wallpaper.GetWallpaperFromLocal(0, null, 0, 20).Result;
                Assert.True(history.Single(w => w.GUID == TestStorage.Sea).IsLocalSaved);
                // Changing the first or second filter argument from 0 or null to 1 returns nothing
                // for this entry.
                Assert.Empty(Models.Wallpaper.GetWallpaperFromLocal(0, 1, 0, 20).Result);
                Assert.Empty(Models.Wallpaper.GetWallpaperFromLocal(1, null, 0, 20).Result);
                Assert.True(Models.Wallpaper.GetWallpaperByGUID(TestStorage.Sea).Result.IsLocalSaved);
            }
            finally
            {
                // Cleanup deletes Sea's local data, drops its entry from the local list, then
                // writes the local data source back.
                DataSourceHelper.DeleteLocal(TestStorage.Sea);
                DataSourceHelper.LocalDS.WallpaperModels.RemoveAll(w => w.GUID == TestStorage.Sea);
                DataSourceHelper.UpdateLocalDataSource();
            }
        }

        [Fact]
        public void FeedbackIsSentOnlyWithAContact()
        {
            var feedback = new UserFeedBackViewModel();
            // The submit command stays disabled until a contact is given, and an empty string
            // counts as none.
            Assert.False(feedback.SubmmitCommand.CanExecute(null));
            feedback.ContactNo = "13800138000";
            Assert.True(feedback.SubmmitCommand.CanExecute(null));
            feedback.ContactNo = "";
            Assert.False(feedback.SubmmitCommand.CanExecute(null));
        }
    }
}
