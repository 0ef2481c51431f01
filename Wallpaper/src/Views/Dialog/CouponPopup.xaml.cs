using System.Windows;
using System.Windows.Controls;
using Wallpaper.ViewModel;

namespace Wallpaper.Views.Dialog
{
    /// <summary>
    /// The big coupon; taking it gives the coupon to the open purchase.
    /// </summary>
    public partial class CouponPopup : UserControl
    {
        public CouponPopup()
        {
            InitializeComponent();
        }

        private void TakeCoupon(object sender, RoutedEventArgs e) => ViewModelLocator.Instance.MainWindowViewModel.LargeAmountCoupon?.Invoke();
    }
}
