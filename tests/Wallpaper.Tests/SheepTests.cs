/*
 * Tests the sheep's movement as Form1 drives it, along with the form's private handlers, which are
 * called by reflection. Each Move is one tick: a sheep steps toward targetPoint at speed, sleeps
 * 200 ticks on arrival, and a running sheep drops back to walking speed. The last tests check that
 * each tick disposes the previous tick's Graphics. They also check that the whole program keeps
 * running when garbage collection is forced early.
 */
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Wallpaper.Tests
{
    /// <summary>
    /// Sheep as Form1 drives it, one Move() a timer tick; the wallpaper window comes from the desktop stand-in (Xvfb).
    /// </summary>
    public class SheepTests
    {
        [Fact]
        public void AWalkingSheepStepsTowardItsTargetAtItsSpeed()
        {
            // The target is straight to the right and far beyond one step, so a single Move adds
            // speed to x and the sheep is not there yet.
            var sheep = new Sheep(3) { origin = new Point(100, 100), targetPoint = new Point(400, 100) };
            sheep.Move();
            Assert.Equal(new Point(100 + sheep.speed, 100), sheep.origin);
            Assert.False(sheep.onTarget);
        }

        [Fact]
        public void OnArrivalASheepSleeps200TicksThenWantsANewTarget()
        {
            // The target is about 6 pixels away, near enough for the first Move to count as
            // arrival.
            var sheep = new Sheep(1) { origin = new Point(200, 200), targetPoint = new Point(205, 203) };
            sheep.Move();
            Assert.True(sheep.onTarget);
            Assert.True(sheep.isSleeping);
            Assert.Equal(200, sheep.sleepTime);

            var resting = sheep.origin;
            // 199 more ticks count sleepTime down without moving the sheep.
            for (var tick = 0; tick < 199; tick++) sheep.Move();
            Assert.True(sheep.isSleeping);
            Assert.Equal(resting, sheep.origin);

            // The 200th tick after arrival wakes it.
            sheep.Move();
            // Form1 gives a sheep a new target when it is on target and awake.
            Assert.True(sheep.onTarget);
            Assert.False(sheep.isSleeping);
        }

        [Fact]
        public void AWokenSheepRunsAtTenAndWalksAgainOnArrival()
        {
            // With isRunning set and the target far off, the first Move switches the sheep to
            // speed 10.
            var sheep = new Sheep(2) { origin = new Point(100, 100), targetPoint = new Point(400, 100), isRunning = true };
            var walking = sheep.speed;
            sheep.Move();
            Assert.Equal(10, sheep.speed);
            Assert.Equal(new Point(110, 100), sheep.origin);

            // From 110 the new target is 5 pixels away, so this step arrives, ends the run and
            // puts back the walking speed saved earlier.
            sheep.targetPoint = new Point(115, 100);
            sheep.Move();
            Assert.False(sheep.isRunning);
            Assert.True(sheep.onTarget);
            Assert.Equal(walking, sheep.speed);
        }

        [Fact]
        public void Form1ClosesBeforeItsFirstTick()
        {
            using (var form = new Form1())
            {
                // Closing before Load or any tick must not throw; an exception would come out of
                // Invoke as TargetInvocationException and fail the test.
                typeof(Form1).GetMethod("Form1_FormClosing", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { form, new FormClosingEventArgs(CloseReason.UserClosing, false) });
            }
        }

        [Fact]
        public void EachTickReleasesThePreviousTicksGraphics()
        {
            using (var form = new Form1())
            {
                // Load must run before the first tick.
                Invoke(form, "Form1_Load");
                Invoke(form, "timer1_Tick");
                // g is the private field that holds the current tick's Graphics.
                var first = (Graphics)typeof(Form1).GetField("g", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // Reading DpiX works while this Graphics is live.
                _ = first.DpiX;
                Invoke(form, "timer1_Tick");
                // A disposed Graphics answers property reads with ArgumentException, which shows
                // that the second tick released the first tick's object.
                Assert.ThrowsAny<System.ArgumentException>(() => first.DpiX);
                Invoke(form, "Form1_FormClosing", new FormClosingEventArgs(CloseReason.UserClosing, false));
            }
        }

        /// <summary>
        /// Calls a private handler with the form as sender, and with EventArgs.Empty when no
        /// arguments are given.
        /// </summary>
        static void Invoke(Form1 form, string handler, System.EventArgs e = null) =>
            typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, e ?? System.EventArgs.Empty });

        [Fact]
        public void TheProgramKeepsRunningWhileItsGraphicsAreFinalized()
        {
            // A small nursery makes the collector, and so the finalizers, run within the first second.
            var start = new ProcessStartInfo("mono", "\"" + typeof(Form1).Assembly.Location + "\"") { UseShellExecute = false };
            start.EnvironmentVariables["MONO_GC_PARAMS"] = "nursery-size=64k";
            using (var program = Process.Start(start))
            {
                // A program still running after three seconds passes the test and is killed; one
                // that exits fails, with its exit code in the message.
                var exited = program.WaitForExit(3000);
                if (!exited) program.Kill();
                Assert.False(exited, "SheepWallpaper ended with code " + (exited ? program.ExitCode : 0));
            }
        }
    }
}
