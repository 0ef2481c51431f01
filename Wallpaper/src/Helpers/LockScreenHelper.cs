using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using Wallpaper.Helper;

namespace Wallpaper.Helpers
{
    /// <summary>
    /// Owns the app's one lock screen window: its picture, its clock, and showing it, on request or
    /// when the user has been idle for the auto-lock time.
    /// </summary>
    public static class LockScreenHelper
    {
        static LockScreenWindow s_window;
        static readonly DispatcherTimer s_timer = new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.Normal, (s, e) => Tick(), Application.Current.Dispatcher);

        [StructLayout(LayoutKind.Sequential)]
        struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("user32.dll")]
        static extern bool GetLastInputInfo(ref LASTINPUTINFO info);

        /// <summary>
        /// Each second: the clock of the shown lock screen, or the lock screen itself once the user
        /// has been idle for the auto-lock time.
        /// </summary>
        static void Tick()
        {
            if (Window.IsVisible)
            {
                Window.NowTime = DateTime.Now;
            }
            else if (ConfigHelper.Instance.AutoLock && IdleTime() >= TimeSpan.FromMinutes(ConfigHelper.Instance.AutoLockTime))
            {
                Preview();
            }
        }

        static LockScreenWindow Window => s_window ?? (s_window = new LockScreenWindow());

        /// <summary>
        /// The lock screen's picture; a video wallpaper is shown by a still of it.
        /// </summary>
        public static void ChangeWallpaper(string path, bool isStatic)
        {
            if (!isStatic && File.Exists(path))
            {
                var still = path + ".png";
                if (!File.Exists(still)) VideoHelper.ExtractFrame(path, still, TimeSpan.FromSeconds(1));
                path = still;
            }
            Application.Current.Dispatcher.Invoke(() => Window.WallPaper = path);
        }

        public static void Preview()
        {
            Window.NowTime = DateTime.Now;
            Window.Show();
        }

        static TimeSpan IdleTime()
        {
            var info = new LASTINPUTINFO { cbSize = (uint)Marshal.SizeOf(typeof(LASTINPUTINFO)) };
            return GetLastInputInfo(ref info) ? TimeSpan.FromMilliseconds(unchecked((uint)Environment.TickCount - info.dwTime)) : TimeSpan.Zero;
        }
    }
}
