using System;
using System.Windows;
using Wallpaper.Views.Dialog;

namespace Wallpaper.Helpers
{
    /// <summary>
    /// The tips window shown when a VIP wallpaper was set without VIP: buying or declining is
    /// announced through BuyVipAction and DontBuyVipAction.
    /// </summary>
    public static class TipHelper
    {
        static VipWallpaperTips s_tips;

        public static event Action BuyVipAction;

        public static event Action DontBuyVipAction;

        public static void ShowVipWallpaperTips()
        {
            if (s_tips == null)
            {
                s_tips = new VipWallpaperTips();
                s_tips.Closed += (s, e) => s_tips = null;
            }
            s_tips.Show();
            s_tips.Activate();
        }

        public static void CloseVipWallpaperTips()
        {
            Application.Current?.Dispatcher.Invoke(() => s_tips?.Close());
        }

        public static void ShowMainWindow()
        {
            var main = Application.Current.MainWindow;
            main.Show();
            main.ShowInTaskbar = true;
            main.WindowState = WindowState.Normal;
            main.Activate();
        }

        internal static void BuyVip() => BuyVipAction?.Invoke();

        internal static void DontBuyVip() => DontBuyVipAction?.Invoke();
    }
}
