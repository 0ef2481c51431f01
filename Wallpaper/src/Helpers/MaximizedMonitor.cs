using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Wallpaper.Helpers
{
    /// <summary>
    /// The screens (by device name) that hold a maximized window.
    /// </summary>
    public class AppMaximizedEvent : EventArgs
    {
        public AppMaximizedEvent(IEnumerable<string> maximizedScreens)
        {
            MaximizedScreens = maximizedScreens;
        }

        public IEnumerable<string> MaximizedScreens { get; }
    }

    /// <summary>
    /// Looks for visible maximized windows on a screen.
    /// </summary>
    public static class MaximizedMonitor
    {
        const uint MONITOR_DEFAULTTONULL = 0;

        delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct MONITORINFOEX
        {
            public int cbSize;
            public int rcMonitorLeft, rcMonitorTop, rcMonitorRight, rcMonitorBottom;
            public int rcWorkLeft, rcWorkTop, rcWorkRight, rcWorkBottom;
            public uint dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szDevice;
        }

        [DllImport("user32.dll")]
        static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll")]
        static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        static extern bool IsZoomed(IntPtr hWnd);

        [DllImport("user32.dll")]
        static extern IntPtr MonitorFromWindow(IntPtr hWnd, uint flags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern bool GetMonitorInfo(IntPtr monitor, ref MONITORINFOEX info);

        public static event EventHandler<AppMaximizedEvent> AppMaximized;

        /// <summary>
        /// Tells AppMaximized whether the screen holds a maximized window.
        /// </summary>
        public static void Check(string deviceName)
        {
            var screens = new HashSet<string>();
            EnumWindows((window, lParam) =>
            {
                if (IsWindowVisible(window) && IsZoomed(window))
                {
                    var info = new MONITORINFOEX { cbSize = Marshal.SizeOf(typeof(MONITORINFOEX)) };
                    var monitor = MonitorFromWindow(window, MONITOR_DEFAULTTONULL);
                    if (monitor != IntPtr.Zero && GetMonitorInfo(monitor, ref info) && info.szDevice == deviceName) screens.Add(info.szDevice);
                }
                return true;
            }, IntPtr.Zero);
            AppMaximized?.Invoke(null, new AppMaximizedEvent(screens.ToList()));
        }
    }
}
