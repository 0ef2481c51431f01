/*
 * Code-behind for the complaint form. It picks a logo by platform, filters and checks the phone
 * field, and forwards text changes and the description's lost focus to actions on the complaints
 * view model, which it reaches through the application locator. When the window closes it resets
 * that view model: the complaint form shows again, feedback is hidden and the collected photos are
 * emptied.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Wallpaper.ViewModel;

namespace Wallpaper.Views
{
    /// <summary>
    /// ComplaintWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ComplaintWindow : Window
    {
        /// <summary>
        /// Resolved from application resources when the window is created; it is null if the
        /// Locator resource is not a ViewModelLocator, and every handler that uses the view model
        /// reads through it.
        /// The locator comes from the application resources, so the complaint view model is shared
        /// beyond this window. The handlers below assume the cast succeeded.
        /// </summary>
        private ViewModelLocator wml = (Application.Current.Resources["Locator"]) as ViewModelLocator;

        public ComplaintWindow()
        {
            this.InitializeComponent();
            this.Closed += this.ComplaintWindow_Closed;
            // The view model reads and marks the form's fields through this window.
            wml.complaintsViewModel.ComplaintLoadedCommand.Execute(this);

            // Three platform values get the alternative logo and every other platform gets the
            // default one; both images load from pack URIs inside the Wallpaper assembly.
            if (App.platform == TorlaVex.Common.Enums.DataServicesPlatform.联想
                || App.platform == TorlaVex.Common.Enums.DataServicesPlatform.联想应用商店
                || App.platform == TorlaVex.Common.Enums.DataServicesPlatform.联想软件商店)
            {
                this.Picture.Source = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/logoBig_evritra.png"));
            }
            else
            {
                this.Picture.Source = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/logoBig.png"));
            }
        }

        /// <summary>
        /// Reset the shared view model on close so the next window opens on the complaint form
        /// rather than the feedback view, with no photos left over.
        /// </summary>
        private void ComplaintWindow_Closed(object sender, EventArgs e)
        {
            // The view model is reached through the locator rather than created by this window, so
            // its state is reset here for the next opening.
            wml.complaintsViewModel.ComplaintsVisibility = Visibility.Visible;
            wml.complaintsViewModel.FeedbackVisibility = Visibility.Collapsed;
            wml.complaintsViewModel.Photos.Clear();
        }

        //窗体关闭事件
        private void bt_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //截图预览窗口滚动事件
        private void lb_Thumbnail_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection becomes null when items are removed or cleared, so only a real item is
            // scrolled into view.
            if (this.lb_Thumbnail.SelectedItem != null)
            {
                this.lb_Thumbnail.ScrollIntoView(this.lb_Thumbnail.SelectedItem);
            }
        }

        //弹出图片窗体关闭按钮事件
        private void bt_closeimg_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("??");
        }

        //输入框内容发生变化时
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Passes the raw sender and event on; with no action set, the change is ignored.
            this.wml.complaintsViewModel.TextChangedAction?.Invoke(sender, e);
        }

        /// <summary>
        /// 手机号文本框输入前过滤数字
        /// </summary>
        private void MobilePhoneText_KeyDown(object sender, KeyEventArgs e)
        {
            // Only digit keys on the number pad and the top row without Shift get through; every
            // other key is marked handled.
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                e.Handled = false;
            }
            else if (e.Key >= Key.D0 && e.Key <= Key.D9 && (Keyboard.Modifiers & ModifierKeys.Shift) == 0)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 问题描述文本框失去焦点事件
        /// </summary>
        private void ComplaintDetails_LostFocus(object sender, RoutedEventArgs e)
        {
            // Checking the description is left to the view model action, which runs only when it
            // is set.
            wml.complaintsViewModel.ComplaintTextChangedAction?.Invoke();
        }

        /// <summary>
        /// 手机号文本框失去焦点事件
        /// Fewer than 11 characters after trimming turns the border red. For example, 10 digits is
        /// marked and 11 is not. This handler only ever sets the border red.
        /// </summary>
        private void MobilePhoneText_LostFocus(object sender, RoutedEventArgs e)
        {
            // Trimmed text shorter than 11 characters turns the border red: " 1380013 " trims to 7
            // characters and is flagged, while 11 digits pass and leave the border unchanged.
            if (this.MobilePhoneText.Text.Trim().Length < 11)
            {
                this.PhoneBorder.BorderBrush = Brushes.Red;
            }
        }

        /// <summary>
        /// Handler for the X button in the title row; closing raises Closed, which resets the view
        /// model.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
