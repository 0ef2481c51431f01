using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System;
using Wallpaper.ViewModel;

namespace Wallpaper.Views
{
    /// <summary>
    /// ComplaintWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ComplaintWindow : Window
    {
        /// <summary>
        /// The locator comes from the application resources, so the complaint view model is shared
        /// beyond this window. The handlers below assume the cast succeeded.
        /// </summary>
        private ViewModelLocator wml = Application.Current.Resources["Locator"] as ViewModelLocator;
        public ComplaintWindow()
        {
            InitializeComponent();
            Closed += ComplaintWindow_Closed;
        }

        /// <summary>
        /// Reset the shared view model on close so the next window opens on the complaint form
        /// rather than the feedback view, with no photos left over.
        /// </summary>
        private void ComplaintWindow_Closed(object sender, EventArgs e)
        {
            wml.complaintsViewModel.ComplaintsVisibility = Visibility.Visible;
            wml.complaintsViewModel.FeedbackVisibility = Visibility.Collapsed;
            wml.complaintsViewModel.Photos.Clear();
        }

        private void bt_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void lb_Thumbnail_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(lb_Thumbnail.SelectedItem != null) 
            {
                lb_Thumbnail.ScrollIntoView(lb_Thumbnail.SelectedItem);
            }            
        }

        private void bt_closeimg_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("??");
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            wml.complaintsViewModel.TextChangedAction?.Invoke(sender,e);
        }

        private void MobilePhoneText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                e.Handled = false; 
            }
            else if (e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                e.Handled = false; 
            }
            else
            {
                e.Handled = true;
            }
        }

        private void ComplaintDetails_LostFocus(object sender, RoutedEventArgs e)
        {
            wml.complaintsViewModel.ComplaintTextChangedAction?.Invoke();
        }

        /// <summary>
        /// Fewer than 11 characters after trimming turns the border red. For example, 10 digits is
        /// marked and 11 is not. This handler only ever sets the border red.
        /// </summary>
        private void MobilePhoneText_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.MobilePhoneText.Text.Trim().Length < 11)
                PhoneBorder.BorderBrush = Brushes.Red;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
