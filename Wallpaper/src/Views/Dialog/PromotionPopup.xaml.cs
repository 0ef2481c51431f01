using System.Windows;
using System.Windows.Controls;
using Wallpaper.ViewModels;

namespace Wallpaper.Views.Dialog
{
    /// <summary>
    /// The offer shown when the purchase closes without a purchase.
    /// </summary>
    public partial class PromotionPopup : UserControl
    {
        public PromotionPopup()
        {
            InitializeComponent();
            Loaded += (s, e) => ((PromotionPopup1ViewModel)DataContext).LoadedCommand.Execute(null);
        }

        private void OnCustomerService(object sender, RoutedEventArgs e) => ((PromotionPopup1ViewModel)DataContext).CustomerService();
    }
}
