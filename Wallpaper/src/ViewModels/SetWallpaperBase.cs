/*
 * Shared base for view models that apply a wallpaper, found by GUID through the abstract
 * FindWallpaperById, to the desktop or the lock screen. Both commands store the chosen wallpaper
 * in a static field before acting, and the static VIP tip event handlers later read that field. So
 * whichever wallpaper was chosen last, by any derived instance, is the one the tip buttons act on.
 * A desktop wallpaper without permission is applied first; the tip's buy or decline event then
 * decides whether it is kept as local or the desktop is cleaned.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using System;
using System.Security;
using System.Windows;
using Wallpaper.Helpers;
using Wallpaper.Models;
using Wallpaper.ViewModel;
using Wallpaper.Views.Dialog;

namespace Wallpaper.ViewModels
{
    public abstract class SetWallpaperBase : NavigateViewModel
    {
        /// <summary>
        /// Static: shared by every derived view model and by the static tip handlers. Written only
        /// in the two GUID command handlers.
        /// </summary>
        static Models.Wallpaper _currentWallpaper;
        /// <summary>
        /// Stops a second purchase dialog from opening while one awaited in TipHelper_BuyVipAction
        /// is still open.
        /// </summary>
        static bool IsShowVip;
        static SetWallpaperBase()
        {
            // A static constructor runs once per type, so these handlers are attached once no
            // matter how many derived view models exist.
            TipHelper.DontBuyVipAction += TipHelper_DontBuyVipAction;
            TipHelper.BuyVipAction += TipHelper_BuyVipAction;
        }
        private static async void TipHelper_BuyVipAction()
        {
            // If permission is already held, the dialog is skipped and the wallpaper is kept
            // straight away.
            if (!_currentWallpaper.HasPermisson())
            {
                TipHelper.ShowMainWindow();

                if (IsShowVip)
                    return;

                IsShowVip = true;
               var result= await Dialog.Show<BuyVip2>("Main").Initialize<BuyVip2ViewModel>(v=> { v.PurchaseWallpaper = _currentWallpaper.Title + _currentWallpaper.GUID; v.PurchaseSource= "设置壁纸";}).GetResultAsync<int>();

                IsShowVip = false;

                // A result of 0 leaves the tips open and the wallpaper not kept as local; any
                // other result falls through and keeps it.
                if (result == 0)
                    return;
            }

            TipHelper.CloseVipWallpaperTips();
            _currentWallpaper.SetWallpaperAsLocal();
        }
        private static void TipHelper_DontBuyVipAction()
        {
            // Declining removes the desktop wallpaper that SetWallpaper applied, unless permission
            // has been gained by then, in which case it is kept as local.
            if (!_currentWallpaper.HasPermisson())
            {
                Wallpaper.Models.Wallpaper.CleanDesktopWallpaper();
                TipHelper.CloseVipWallpaperTips();
                return;
            }

            _currentWallpaper.SetWallpaperAsLocal();
            TipHelper.CloseVipWallpaperTips();
        }


        RelayCommand<string> _setAsWallpaperCommand;
        /// <summary>
        /// 设为桌面背景
        /// </summary>
        public RelayCommand<string> SetAsWallpaperCommand
        {
            get
            {
                return _setAsWallpaperCommand;
            }
            set
            {
                if (Equals(_setAsWallpaperCommand, value))
                {
                    return;
                }

                _setAsWallpaperCommand = value;
                RaisePropertyChanged();
            }
        }
        public void SetAsWallpaperCommandHandler(string GUID)
        {
            var model = FindWallpaperById(GUID);
            // An unknown GUID does nothing, and the shared current wallpaper keeps its previous
            // value.
            if (model != null)
            {
                _currentWallpaper = model;
                SetWallpaper(model);
            }
        }
        protected abstract Models.Wallpaper FindWallpaperById(string GUID);
        RelayCommand<string> _setAsLockScreenCommand;
        
        public RelayCommand<string> SetAsLockScreenCommand
        {
            get
            {
                return _setAsLockScreenCommand;
            }
            set
            {
                if (Equals(_setAsLockScreenCommand, value))
                {
                    return;
                }

                _setAsLockScreenCommand = value;
                RaisePropertyChanged();
            }
        }
        public SetWallpaperBase()
        {
            SetAsWallpaperCommand = new RelayCommand<string>(SetAsWallpaperCommandHandler);
            SetAsLockScreenCommand = new RelayCommand<string>(SetAsLockScreen);
        }
        public void SetAsLockScreen(string GUID)
        {
            var model = FindWallpaperById(GUID);
            if (model != null)
            {
                _currentWallpaper = model;
                SetAsLockScreen(model);
            }
        }

        /// <summary>
        /// async void: the command returns at the first await while the dialogs run on afterwards.
        /// Both analytics reports are sent before the permission check, so they count even when the
        /// user backs out.
        /// </summary>
        public async void SetAsLockScreen(Models.Wallpaper wallpaper)
        {
            Helpers.AnalysisReportHelper.Report_SetLockScreenClick();
            Helpers.AnalysisReportHelper.Report_LockScreenUse(wallpaper);

            if (!wallpaper.HasPermisson())
            {
                var msg = Dialog.Show<LockScreenLimitTip>("Main")
                    .Initialize<LockScreenLimitTipViewModel>(v =>
                    {
                        v.WallpaperName = wallpaper.Title;
                        v.WallpaperGuid = wallpaper.GUID;
                    });

                var result = await msg.GetResultAsync<int>();
                // Only a result of exactly 1 continues; any other value stops before the lock
                // screen is touched.
                if (result != 1)
                {
                    return;
                }
            }


            await wallpaper.SetAsLockScreen();
            Wallpaper.Helpers.ConfigHelper.Instance.AutoLock = true;

            var configDialog = Dialog.Show<CommonConfirmDialog>("Main").Initialize<CommonConfirmDialogViewModel>(v =>
            {
                v.Content = "锁屏壁纸设置成功，设置界面可调整自动锁屏时长";
                v.CancelContent = "暂不预览";
                v.ConfirmContent = "立即预览";
            });
            var configresult = await configDialog.GetResultAsync<int>();
            // Unlike the limit tip, this dialog treats any non-zero result as confirmation and
            // opens the preview.
            if (configresult != 0)
            {
                Helpers.LockScreenHelper.Preview();
            }
        }
        /// <summary>
        /// The locator is read from application resources under the key Locator. If carousel
        /// playback is on, the user must confirm, and confirming stops the carousel before the new
        /// wallpaper is applied.
        /// </summary>
        public async void SetWallpaper(Models.Wallpaper wallpaper)
        {
            var wml = Application.Current.Resources["Locator"] as ViewModelLocator;
            if (wml.CarouselWallpaperViewModel.IsCarouselPlaying)
            {
                var msg = Dialog.Show<CommonConfirmDialog>("Main").Initialize<CommonConfirmDialogViewModel>(v =>
                {
                    v.Content = "您已开启自动换壁纸功能，设置壁纸将暂停自动切换哦～";
                    v.CancelContent = "暂不设置";
                    v.ConfirmContent = "仍要设置";
                });
                var result = await msg.GetResultAsync<int>();
                if (result == 0)
                {
                    return;
                }
                wml.CarouselWallpaperViewModel.StopCarousel();
            }

            Helpers.AnalysisReportHelper.Report_SetWallpaperClick();
            await wallpaper.SetAsWallpaper();
            Helpers.AnalysisReportHelper.Report_WallpaperUse(wallpaper);


            // The wallpaper is already applied here. Without permission, the VIP tips are shown
            // and the static tip handlers finish the flow; otherwise it is kept as local at once.
            if (!wallpaper.HasPermisson())
            {
                TipHelper.ShowVipWallpaperTips();
                return;
            }

            else
            {
                wallpaper.SetWallpaperAsLocal();
                return;
            }
        }
    }
}
