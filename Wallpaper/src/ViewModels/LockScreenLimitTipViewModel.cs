/*
 * Backs a tip dialog with two exits. Closing reports 0, while the buy button opens a nested
 * purchase dialog and passes its result up. Both paths set Result before running CloseAction,
 * which the HandyControl host supplies through IDialogResultable<int>, so the caller awaiting this
 * dialog reads the final code.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using Wallpaper.ViewModel;
using Wallpaper.Views;
using Wallpaper.Views.Dialog;

namespace Wallpaper.ViewModels
{
    public class LockScreenLimitTipViewModel : ViewModelBase, IDialogResultable<int>
    {
        private RelayCommand closeCommand;
        private RelayCommand buyVipCommand;
        private int result;
        private Action closeAction;
        private string wallpaperName;
        private string wallpaperGuid;

        public RelayCommand CloseCommand
        {
            get { return closeCommand; }
            set
            {
                if (Equals(closeCommand, value))
                {
                    return;
                }

                closeCommand = value;
                RaisePropertyChanged(nameof(CloseCommand));
            }
        }

        public RelayCommand BuyVipCommand
        {
            get { return buyVipCommand; }
            set
            {
                if (Equals(buyVipCommand, value))
                {
                    return;
                }

                buyVipCommand = value;
                RaisePropertyChanged(nameof(BuyVipCommand));
            }
        }

        public int Result
        {
            get { return result; }
            set
            {
                if (result == value)
                {
                    return;
                }

                result = value;
                RaisePropertyChanged(nameof(Result));
            }
        }

        public Action CloseAction
        {
            get { return closeAction; }
            set
            {
                if (Equals(closeAction, value))
                {
                    return;
                }

                closeAction = value;
                RaisePropertyChanged(nameof(CloseAction));
            }
        }

        /// <summary>
        /// BuyVip concatenates this with WallpaperGuid with no separator: a name A and a guid 1
        /// give A1.
        /// </summary>
        public string WallpaperName
        {
            get { return wallpaperName; }
            set
            {
                if (string.Equals(wallpaperName, value, StringComparison.Ordinal))
                {
                    return;
                }

                wallpaperName = value;
                RaisePropertyChanged(nameof(WallpaperName));
            }
        }

        public string WallpaperGuid
        {
            get { return wallpaperGuid; }
            set
            {
                if (string.Equals(wallpaperGuid, value, StringComparison.Ordinal))
                {
                    return;
                }

                wallpaperGuid = value;
                RaisePropertyChanged(nameof(WallpaperGuid));
            }
        }

        /// <summary>
        /// Neither command has a CanExecute predicate, so both stay enabled.
        /// </summary>
        public LockScreenLimitTipViewModel()
        {
            CloseCommand = new RelayCommand(Close);
            BuyVipCommand = new RelayCommand(BuyVip);
        }

        private void Close()
        {
            Result = 0;
            CloseAction?.Invoke();
        }

        /// <summary>
        /// Awaits BuyVip2 in the dialog host registered as Main, setting up its view model before
        /// it shows. The fixed PurchaseSource label goes along with the wallpaper text. Whatever
        /// int that dialog returns becomes this dialog's Result, and only then does this dialog
        /// close.
        /// </summary>
        private async void BuyVip()
        {
            int result = 0;
            result = await Dialog.Show<BuyVip2>("Main").Initialize<BuyVip2ViewModel>(v=> 
            {
                v.PurchaseWallpaper = WallpaperName +WallpaperGuid;
                v.PurchaseSource = "设置锁屏";
            }).GetResultAsync<int>();

            Result = result;
            CloseAction?.Invoke();
        }
    }
}
