using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;

namespace Wallpaper.Helpers
{
    /// <summary>
    /// Sets the desktop wallpaper: a picture through Windows, a video in the one video window that
    /// lies behind the desktop icons.
    /// </summary>
    public static class WallpaperHelper
    {
        const uint SPI_GETDESKWALLPAPER = 0x0073;
        const uint SPI_SETDESKWALLPAPER = 0x0014;
        const uint SPIF_UPDATEINIFILE = 0x01;
        const uint SPIF_SENDCHANGE = 0x02;
        const uint SpawnWorkerW = 0x052C;

        static VlcWrapWallpaperWindow s_videoWindow;

        delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern bool SystemParametersInfo(uint action, uint param, string value, uint winIni);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern bool SystemParametersInfo(uint action, uint param, StringBuilder value, uint winIni);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string className, string windowName);

        [DllImport("user32.dll")]
        static extern IntPtr SendMessageTimeout(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam, uint flags, uint timeout, out IntPtr result);

        [DllImport("user32.dll")]
        static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll")]
        static extern IntPtr SetParent(IntPtr child, IntPtr newParent);

        public static void SetAsWalpaper(string path)
        {
            CleanAnimationWindow();
            SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, path, SPIF_UPDATEINIFILE | SPIF_SENDCHANGE);
        }

        /// <summary>
        /// Plays the video in the video window, opened the first time, behind the desktop icons.
        /// </summary>
        public static void SetAsAnimation(string path)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (s_videoWindow == null)
                {
                    s_videoWindow = new VlcWrapWallpaperWindow { WindowStyle = WindowStyle.None, ResizeMode = ResizeMode.NoResize, ShowInTaskbar = false };
                    s_videoWindow.ChangedMediaFile(path);
                    s_videoWindow.Show();
                    SetParent(new WindowInteropHelper(s_videoWindow).Handle, DesktopLayer());
                    s_videoWindow.WindowsResolutionAutoAware();
                }
                else
                {
                    s_videoWindow.ChangedMediaFile(path);
                }
            });
        }

        public static void SetWallpaperPlay() => Application.Current?.Dispatcher.Invoke(() => s_videoWindow?.Resume());

        public static void SetWallpaperPause() => Application.Current?.Dispatcher.Invoke(() => s_videoWindow?.Pause());

        public static void CleanAnimationWindow()
        {
            Application.Current?.Dispatcher.Invoke(() =>
            {
                s_videoWindow?.Close();
                s_videoWindow = null;
            });
        }

        /// <summary>
        /// Paints the picture wallpaper again over what the closed video window left on the desktop.
        /// </summary>
        public static void CleanWhiteScreen()
        {
            var current = new StringBuilder(260);
            SystemParametersInfo(SPI_GETDESKWALLPAPER, (uint)current.Capacity, current, 0);
            SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, current.ToString(), SPIF_SENDCHANGE);
        }

        /// <summary>
        /// The desktop window between the wallpaper and the icons (the WorkerW that Progman makes on
        /// request), else Progman itself.
        /// </summary>
        static IntPtr DesktopLayer()
        {
            var progman = FindWindow("Progman", null);
            SendMessageTimeout(progman, SpawnWorkerW, IntPtr.Zero, IntPtr.Zero, 0, 1000, out _);
            var workerW = IntPtr.Zero;
            EnumWindows((window, lParam) =>
            {
                if (FindWindowEx(window, IntPtr.Zero, "SHELLDLL_DefView", null) != IntPtr.Zero)
                {
                    workerW = FindWindowEx(IntPtr.Zero, window, "WorkerW", null);
                }
                return true;
            }, IntPtr.Zero);
            return workerW != IntPtr.Zero ? workerW : progman;
        }
    }
}
