using System;
using System.Runtime.InteropServices;

namespace Wallpaper.Helpers
{
    /// <summary>
    /// Shows or hides the icons on the desktop (the shell's "FolderView" list).
    /// </summary>
    public static class DesktopIconHelper
    {
        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lparam);//枚举回调
        private const int SW_HIDE = 0;
        private const int SW_SHOWNORMAL = 1;
        /// <summary>
        /// A toggle request that FindSysListView32 reads and then clears.
        /// </summary>
        private static bool ToggleVisibleWhenFindHandle;
        [DllImport("user32.dll")]
        private static extern bool EnumChildWindows(IntPtr hwndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);
        [DllImport("user32.dll")]
        private static extern IntPtr GetDesktopWindow();//获取当前桌面
        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int cmdShow);
        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetClassName(IntPtr hWnd, System.Text.StringBuilder lpClassName, int nMaxCount);//枚举类名
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetWindowText(IntPtr hWnd, System.Text.StringBuilder lpString, int nMaxCount);//枚举窗口文本
        /// <summary>
        /// 枚举窗口 
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="lparam"></param>
        /// <returns></returns>
        private static bool FindSysListView32(IntPtr hWnd, IntPtr lparam)
        {
            var sb = new System.Text.StringBuilder(1024);
            // Both the class name SysListView32 and the window text FolderView must match. The
            // same builder is reused, so the second call overwrites the class name. Returning true
            // continues through every child window.
            if (GetClassName(hWnd, sb, sb.Capacity) != 0 && sb.ToString() == "SysListView32" && GetWindowText(hWnd, sb, sb.Capacity) != 0 && sb.ToString() == "FolderView")
            {                
                bool visible = IsWindowVisible(hWnd);
                if (ToggleVisibleWhenFindHandle)
                {                   
                    // The toggle happens only once: the flag is cleared on the first match, and
                    // visible is flipped to the new state instead of being queried again.
                    ShowWindow(hWnd, visible ? SW_HIDE : SW_SHOWNORMAL);
                    ToggleVisibleWhenFindHandle = false;
                    visible = !visible;
                }
                s_visible = visible;
            }
            return true;
        }

        static bool s_visible = true;

        public static bool IsDesktopIconVisible()
        {
            EnumChildWindows(GetDesktopWindow(), FindSysListView32, IntPtr.Zero);
            return s_visible;
        }

        public static void ToggleDesktopIconVisible()
        {
            ToggleVisibleWhenFindHandle = true;
            EnumChildWindows(GetDesktopWindow(), FindSysListView32, IntPtr.Zero);
            ToggleVisibleWhenFindHandle = false;
        }
    }
}
