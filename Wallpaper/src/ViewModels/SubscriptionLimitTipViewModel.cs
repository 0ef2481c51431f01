/*
 * Backs a dialog shown at a subscription limit and reports an int result to whoever awaits it
 * through IDialogResultable. Closing sets the result to 0. The buy button opens the purchase
 * dialog, waits for it, passes its result through unchanged, and then closes this dialog.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using System;
using Wallpaper.ViewModel;
using Wallpaper.Views.Dialog;

namespace Wallpaper.ViewModels
{
    public class SubscriptionLimitTipViewModel : ViewModelBase, IDialogResultable<int>
    {
        RelayCommand _CloseCommand;
        /// <summary>
        /// 关闭
        /// </summary>
        public RelayCommand CloseCommand
        {
            get
            {
                return _CloseCommand;
            }
            set
            {
                if (Equals(_CloseCommand, value))
                {
                    return;
                }

                _CloseCommand = value;
                RaisePropertyChanged();
            }
        }

        RelayCommand _BuyVipCommand;
        /// <summary>
        /// 立即开通会员
        /// </summary>
        public RelayCommand BuyVipCommand
        {
            get
            {
                return _BuyVipCommand;
            }
            set
            {
                if (Equals(_BuyVipCommand, value))
                {
                    return;
                }

                _BuyVipCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 0 means closed without buying; otherwise it holds whatever the purchase dialog returned.
        /// </summary>
        int _Result;
        public int Result
        {
            get
            {
                return _Result;
            }
            set
            {
                if (_Result == value)
                    return;

                _Result = value;
                RaisePropertyChanged();
            }
        }


        Action _closeAction;
        /// <summary>
        /// Both commands invoke this after setting Result, so the value is in place when the dialog
        /// closes. If it is unset, Result still changes but nothing closes.
        /// </summary>
        public Action CloseAction
        {
            get
            {
                return _closeAction;
            }
            set
            {
                if (Equals(_closeAction, value))
                    return;

                _closeAction = value;
                RaisePropertyChanged();
            }
        }

        public SubscriptionLimitTipViewModel()
        {
            CloseCommand = new RelayCommand(Close);
            BuyVipCommand = new RelayCommand(BuyVip);
        }

        void Close()
        {

            Result = 0;
            CloseAction?.Invoke();
        }
        /// <summary>
        /// async void: the command returns immediately and this dialog stays open until the
        /// purchase dialog finishes.
        /// </summary>
        async void BuyVip()
        {
            int result = 0;
            result = await Dialog.Show<BuyVip2>("Main").Initialize<BuyVip2ViewModel>(v=> { v.PurchaseSource  = "设置订阅"; }).GetResultAsync<int>();

            Result = result;
            CloseAction?.Invoke();
        }


    }
}
