/*
 * Drives a VIP purchase dialog. When its view loads, it requests privilege offers, preselects the
 * first one and, for a logged-in user, asks for a payment QR code. A purchase or a VIP login ends
 * the dialog with result 1 after reporting the sale. A manual close first shows a PromotionPopup
 * dialog on the "Main" host and passes that popup's integer result on as this dialog's result.
 * Every close stores Result, invokes CloseAction and then disposes, which also drops CloseAction.
 */
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using HandyControl.Controls;
using System;
using Wallpaper.Helpers;
using Wallpaper.Infrastructure.Model;
using Wallpaper.Views;
using Wallpaper.Views.Dialog;
using TorlaVex.WPFControl.Controls;
using System.Windows;

namespace Wallpaper.ViewModels
{
    public class BuyVip3ViewModel : BaseBuyVipViewModel, IDialogResultable<int>
    {
        /// <summary>
        /// Loaded命令
        /// </summary>
        private RelayCommand _loadedCommand;
        /// <summary>
        /// Every setter in this class raises PropertyChanged only when the new value differs, so
        /// assigning the same instance again notifies no binding.
        /// </summary>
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

        public BuyVip3ViewModel()
        {
            LoadedCommand = new RelayCommand(Loaded);
            // The close button passes 0, the value that Close treats as a manual cancel needing
            // the promotion step.
            CloseCommand = new RelayCommand(() => Close(0));
        }

        /// <summary>
        /// 加载时执行
        /// </summary>
        public async void Loaded()
        {
            await GetPrivilege(true, new string[] { "0001" });

            // With no offers, nothing is selected and no QR code is requested.
            if (PrivilegeItems.Length == 0)
            {
                return;
            }

            SelectedPrivilegeItem = PrivilegeItems[0];
            if (IsLogin)
            {
                // The QR code is built only for a logged-in user; anonymous users still get the
                // preselected item.
                SetPayQRCode(SelectedAccountCategory, SelectedPrivilegeItem);
            }
        }

        public void CustomerService()
        {
            Window window = new CustomerServiceDialog();
            window.Owner = Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowDialog();
        }

        public async void Close(int returnValue)
        {
            if (returnValue == 0)
            {
                // The awaited promotion result replaces the 0, so a purchase made inside the
                // promotion popup still ends this dialog with that popup's value.
                returnValue = await Dialog.Show(new PromotionPopup(), "Main")
                       .GetResultAsync<int>();
            }

            Result = returnValue;
            // Result is assigned before CloseAction runs so the caller waiting on this dialog sees
            // the final value; once Dispose has cleared CloseAction, a later Close only updates
            // Result.
            CloseAction?.Invoke();
            Dispose();
        }

        public override void Dispose()
        {
            base.Dispose();
            CloseAction = null;
        }

        protected override void Purchased()
        {
            // Prices are reported in hundredths, truncated by the int cast: a DiscountPrice of
            // 25.5 gives 2550. TradeNo is null when there is no QR code model.
            AnalysisReportHelper.Report_VipBuy(SelectedPrivilegeItem.Category, (int)(SelectedPrivilegeItem.DiscountPrice * 100d),
                   SelectedPrivilegeItem.Unit, App.platform.ToString(), QRcodeModel?.TradeNo, true, PurchaseSource);
            AnalysisReportHelper.Report_PurchaseFunction(PurchaseWallpaper, (int)(SelectedPrivilegeItem.DiscountPrice * 100d));
            Close(1);
        }

        protected override void LoginByVip()
        {
            Close(1);
        }
    }
}
