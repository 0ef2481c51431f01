/*
 * Drives a promotion purchase dialog that behaves like BuyVip3ViewModel, except that it asks
 * GetPrivilege for the code "0002" and closes without any further popup. On load, it preselects
 * the first privilege offer and, for a logged-in user, requests a payment QR code. A purchase
 * reports the sale and closes with 1, a VIP login closes with 1, and the close button closes with
 * 0. Each close sets Result, invokes CloseAction and disposes, which clears CloseAction.
 */
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using HandyControl.Controls;
using System;
using Wallpaper.Helpers;
using Wallpaper.Infrastructure.Model;
using Wallpaper.Views.Dialog;
using TorlaVex.WPFControl.Controls;
using System.Windows;

namespace Wallpaper.ViewModels
{
    public class PromotionPopup1ViewModel : BaseBuyVipViewModel, IDialogResultable<int>
    {

        /// <summary>
        /// Loaded命令
        /// </summary>
        private RelayCommand _loadedCommand;
        public RelayCommand LoadedCommand
        {
            get => _loadedCommand;
            set
            {
                if (Equals(_loadedCommand, value))
                {
                    return;
                }

                _loadedCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 关闭命令
        /// </summary>
        private RelayCommand _closeCommand;
        public RelayCommand CloseCommand
        {
            get => _closeCommand;
            set
            {
                if (Equals(_closeCommand, value))
                {
                    return;
                }

                _closeCommand = value;
                RaisePropertyChanged();
            }
        }

        private int _result;
        /// <summary>
        /// 窗口操作结果。
        /// 返回0代表用户手动点击关闭按钮关闭窗口，也就是点击取消VIP按钮；
        /// 返回1代表用户弹窗打开情况下购买了会员
        /// </summary>
        public int Result
        {
            get => _result;
            set
            {
                if (_result == value)
                {
                    return;
                }

                _result = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// 关闭窗口委托
        /// </summary>
        private Action _closeAction;
        public Action CloseAction
        {
            get => _closeAction;
            set
            {
                if (Equals(_closeAction, value))
                {
                    return;
                }

                _closeAction = value;
                RaisePropertyChanged();
            }
        }

        public PromotionPopup1ViewModel()
        {
            LoadedCommand = new RelayCommand(Loaded);
            CloseCommand = new RelayCommand(() => Close(0));
        }

        /// <summary>
        /// 加载时执行
        /// </summary>
        public async void Loaded()
        {
            await GetPrivilege(true, new string[] { "0002" });

            // An empty offer list leaves the selection unset and skips the QR code.
            if (PrivilegeItems.Length == 0)
            {
                return;
            }

            SelectedPrivilegeItem = PrivilegeItems[0];
            if (IsLogin)
            {
                // The QR code is built only for a logged-in user, from the account category and
                // the preselected item.
                SetPayQRCode(SelectedAccountCategory, SelectedPrivilegeItem);
            }
        }

        public void CustomerService()
        {
            Window window = new CustomerServiceDialog();
            // Setting the main window as owner lets CenterOwner place the window over it;
            // ShowDialog blocks until the customer service window closes.
            window.Owner = Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowDialog();
        }

        public void Close(int returnValue)
        {
            // Unlike BuyVip3ViewModel.Close, a 0 is stored as it is, with no promotion step.
            Result = returnValue;
            CloseAction?.Invoke();
            // Dispose nulls CloseAction, so a second Close, such as a purchase callback after a
            // manual close, only changes Result.
            Dispose();
        }

        public override void Dispose()
        {
            base.Dispose();
            CloseAction = null;
        }

        protected override void Purchased()
        {
            // DiscountPrice is sent in hundredths, truncated by the int cast: 9.75 gives 975.
            // TradeNo is null when no QR code model exists.
            AnalysisReportHelper.Report_VipBuy(SelectedPrivilegeItem.Category, (int)(SelectedPrivilegeItem.DiscountPrice * 100d),
                   SelectedPrivilegeItem.Unit, App.platform.ToString(), QRcodeModel?.TradeNo, true, PurchaseSource);
            AnalysisReportHelper.Report_PurchaseFunction(PurchaseWallpaper, (int)(SelectedPrivilegeItem.DiscountPrice * 100d));
            Close(1);
        }

        protected override void LoginByVip()
        {
            // A user who logs in as VIP needs no purchase, so the dialog closes with the same
            // result as a purchase.
            Close(1);
        }
    }
}
