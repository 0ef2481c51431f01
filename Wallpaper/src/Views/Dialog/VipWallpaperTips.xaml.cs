using System.Windows;
using Wallpaper.Helpers;

namespace Wallpaper.Views.Dialog
{
    /// <summary>
    /// The tips that a VIP wallpaper was set without VIP, shown by TipHelper.
    /// </summary>
    public partial class VipWallpaperTips : Window
    {
        public VipWallpaperTips()
        {
            InitializeComponent();
        }

        private void BuyVip(object sender, RoutedEventArgs e) => TipHelper.BuyVip();

        private void DontBuyVip(object sender, RoutedEventArgs e) => TipHelper.DontBuyVip();
    }
}
