using System;
using System.Runtime.InteropServices;
using Wallpaper.Infrastructure.Enum;

namespace Wallpaper.Helpers
{
    /// <summary>
    /// The primary screen's size in pixels, and the sizes of the video wallpaper window.
    /// </summary>
    public static class ResolutionHelper
    {
        const uint SWP_NOZORDER = 0x0004;
        const uint SWP_NOACTIVATE = 0x0010;

        [DllImport("user32.dll", EntryPoint = "GetDpiForSystem")]
        static extern uint NativeGetDpiForSystem();

        [DllImport("user32.dll")]
        static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        /// <summary>
        /// 2K and above above 1920 x 1080 pixels, else 1080P.
        /// </summary>
        public static ResolutionType GetScreenResolution()
        {
            var bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            return bounds.Width > 1920 || bounds.Height > 1080 ? ResolutionType.Resolution_2K_4K : ResolutionType.Resolution_1080P_2K;
        }

        /// <summary>
        /// The system's dots per inch; 96 is 100 %.
        /// </summary>
        public static int GetDpiForSystem() => (int)NativeGetDpiForSystem();

        public static void ChangeWindowSize(IntPtr hwnd, int width, int height)
        {
            SetWindowPos(hwnd, IntPtr.Zero, 0, 0, width, height, SWP_NOZORDER | SWP_NOACTIVATE);
        }

        /// <summary>
        /// The zoom that makes a video of that size cover the primary screen; 0 (fit) when the
        /// video's size is not known yet.
        /// </summary>
        public static double ScaleRatio(uint videoWidth, uint videoHeight)
        {
            if (videoWidth == 0 || videoHeight == 0) return 0;
            var bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            return Math.Max((double)bounds.Width / videoWidth, (double)bounds.Height / videoHeight);
        }
    }
}
