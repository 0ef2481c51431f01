/*
 * Shows the signed-in account's avatar, nickname and VIP badge, or a logged-out placeholder, by
 * toggling paired image elements and setting the name text. SetHeadImg runs once in the
 * constructor and again whenever AccountManager raises LoginStatusChanged with Authenticated or
 * NotLogin. The subscription goes through WeakEventManager, so the singleton manager does not keep
 * this control alive. Setting ParentName moves the name text to a different grid cell.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using TorlaVex.Account;
using TorlaVex.Common.Args;
using TorlaVex.Common.Enums;
using Wallpaper.Helpers;

namespace Wallpaper.Controls
{
    /// <summary>
    /// HeaderViewer.xaml 的交互逻辑
    /// </summary>
    public partial class HeaderViewer : UserControl
    {
        private string parentName;

        /// <summary>
        /// Every assignment re-runs OnParentChanged, even when the value is unchanged.
        /// </summary>
        public string ParentName
        {
            get => parentName;

            set
            {
                parentName = value;
                OnParentChanged();
            }
        }

        public HeaderViewer()
        {
            InitializeComponent();
            SetHeadImg();
            WeakEventManager<AccountManager, LoginStatusArgs>.AddHandler(AccountManager.Instance, "LoginStatusChanged", Instance_LoginStatusChanged);
        }

        ~HeaderViewer()
        {
            Console.WriteLine("Header DeConstruct!");
        }

        private void Instance_LoginStatusChanged(object sender, LoginStatusArgs e)
        {
            // Other login statuses are ignored. Dispatcher.Invoke runs the refresh on the
            // control's own thread, whichever thread raises the event.
            if (e.LoginStatus == LoginStatus.Authenticated || e.LoginStatus == LoginStatus.NotLogin)
            {
                Dispatcher.Invoke(() =>
                {
                    SetHeadImg();
                });
            }
        }

        /// <summary>
        /// MainView and BuyVip both put tbName at row 0, column 1; LoginView puts it at row 1,
        /// column 0. Any other name, including null, leaves it where it is.
        /// </summary>
        private void OnParentChanged()
        {
            if (ParentName == "MainView")
            {
                Grid.SetRow(tbName, 0);
                Grid.SetColumn(tbName, 1);
            }
            else if (ParentName == "LoginView")
            {
                Grid.SetRow(tbName, 1);
                Grid.SetColumn(tbName, 0);
            }
            else if (ParentName == "BuyVip")
            {
                Grid.SetRow(tbName, 0);
                Grid.SetColumn(tbName, 1);
            }
        }

        public void SetHeadImg()
        {
            if (AccountManager.Instance.IsLogin)
            {
                imgHead.Visibility = Visibility.Visible;
                // Only a non-empty HeadImage replaces the picture and hides the default icon.
                // Otherwise both keep their current state until the logged-out branch resets them.
                if (!string.IsNullOrEmpty(AccountManager.Instance.CurrentAccount.HeadImage))
                {
                    imgHead.Source = ImageSourceHelper.Base64ToImageSource(AccountManager.Instance.CurrentAccount.HeadImage);
                    imgHeadDefault.Visibility = Visibility.Collapsed;
                }
                tbName.Text = AccountManager.Instance.CurrentAccount.NickName;
                
                // Exactly one of imgVip and imgVipDefault is visible after either branch.
                if (AccountManager.Instance.CurrentAccount.IsVip)
                {
                    imgVip.Visibility = Visibility.Visible;
                    imgVipDefault.Visibility = Visibility.Collapsed;
                }
                else
                {
                    imgVip.Visibility = Visibility.Collapsed;
                    imgVipDefault.Visibility = Visibility.Visible;
                }
            }
            else
            {
                imgHead.Visibility = Visibility.Collapsed;
                // The last user's picture goes, so a next user without one shows the default.
                imgHead.Source = null;
                imgHeadDefault.Visibility = Visibility.Visible;
                imgVip.Visibility = Visibility.Collapsed;
                imgVipDefault.Visibility = Visibility.Visible;
                tbName.Text = "未登录";
            }
        }
    }
}
