/*
 * Backs a two-choice tip dialog that either closes or leads into a VIP purchase. Closing sets
 * Result to 0 and invokes CloseAction. Buying opens a BuyVip2 dialog on the "Main" host and tags
 * it with the wallpaper name, the Guid and the purchase source "设置轮播". It then copies that
 * dialog's integer result into Result before invoking CloseAction. WallpaperName and WallpaperGuid
 * are read only when BuyVip runs, so they must be set before the user chooses to buy.
 */
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using System;
using Wallpaper.Views.Dialog;

namespace Wallpaper.ViewModels
{
    /// <summary>
    /// 设置轮播个数限制提示的VM
    /// </summary>
    public class CarouselLimitTipViewModel : GalaSoft.MvvmLight.ViewModelBase, IDialogResultable<int>
    {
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

        /// <summary>
        /// 购买VIP命令
        /// </summary>
        private RelayCommand _buyVipCommand;
        public RelayCommand BuyVipCommand
        {
            get => _buyVipCommand;
            set
            {
                if (Equals(_buyVipCommand, value))
                {
                    return;
                }

                _buyVipCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 壁纸名称
        /// </summary>
        private string _wallpaperName;
        public string WallpaperName
        {
            get => _wallpaperName;
            set
            {
                // Ordinal comparison means a change only in letter case still counts as a new
                // value and notifies bindings.
                if (string.Equals(_wallpaperName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _wallpaperName = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 壁纸Guid
        /// </summary>
        private string _wallpaperGuid;
        public string WallpaperGuid
        {
            get => _wallpaperGuid;
            set
            {
                if (string.Equals(_wallpaperGuid, value, StringComparison.Ordinal))
                {
                    return;
                }

                _wallpaperGuid = value;
                RaisePropertyChanged();
            }
        }

        private int _result;
        /// <summary>
        /// 窗口操作结果。
        /// 返回0代表用户手动点击关闭按钮关闭窗口，
        /// 返回1代表用户购买了会员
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
        /// <summary>
        /// Both commands invoke this only if it is set. This class never clears it, so a second
        /// command after closing calls it again.
        /// </summary>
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

        public CarouselLimitTipViewModel()
        {
            CloseCommand = new RelayCommand(Close);
            BuyVipCommand = new RelayCommand(BuyVip);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void Close()
        {
            // 0 marks a close with no purchase attempt.
            Result = 0;
            CloseAction?.Invoke();
        }

        /// <summary>
        /// 购买VIP
        /// </summary>
        private async void BuyVip()
        {
            int result = 0;
            // Awaiting keeps this flow suspended until BuyVip2 finishes; the initial 0 is always
            // overwritten by whatever that dialog returns.
            result = await Dialog.Show<BuyVip2>("Main")
                            .Initialize<BuyVip2ViewModel>(v =>
                            {
                                // Name and Guid are joined with no separator: "Sea" and "abc" give
                                // "Seaabc".
                                v.PurchaseWallpaper = WallpaperName + WallpaperGuid;
                                v.PurchaseSource = "设置轮播";
                            })
                            .GetResultAsync<int>();
            Result = result;
            // Result is set first so it is final when CloseAction runs; the BuyVip2 result is
            // passed on unchanged, whether 0, 1 or another value.
            CloseAction?.Invoke();
        }

    }
}
