/*
 * Code-behind for the membership purchase view: it runs the view model's loaded command once the
 * view loads, shows the login button only while signed out, and passes price selection and
 * customer service clicks on to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using Wallpaper.ViewModels;

namespace Wallpaper.Views.Dialog
{
    /// <summary>
    /// The membership purchase: plans, payment channel and the payment's QR code.
    /// </summary>
    public partial class BuyVip2 : UserControl
    {
        public BuyVip2()
        {
            InitializeComponent();
            Loaded += (s, e) => ViewModel.LoadedCommand.Execute(null);
            // Sets the button once at start, because the handler below reacts only to later
            // IsLogin changes.
            ShowLoginWhileSignedOut();
            ViewModel.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(ViewModel.IsLogin)) ShowLoginWhileSignedOut(); };
        }

        /// <summary>
        /// This is a plain cast, so DataContext must already hold a BuyVip2ViewModel when the
        /// constructor runs, or the first use throws.
        /// </summary>
        BuyVip2ViewModel ViewModel => (BuyVip2ViewModel)DataContext;

        void ShowLoginWhileSignedOut() => btLogin.Visibility = ViewModel.IsLogin ? Visibility.Collapsed : Visibility.Visible;

        private void OnPriceSelected(object sender, SelectionChangedEventArgs e) => ViewModel.OnPrivilegeItemsChanged();

        private void OnCustomerService(object sender, RoutedEventArgs e) => ViewModel.CustomerService();
    }
}
