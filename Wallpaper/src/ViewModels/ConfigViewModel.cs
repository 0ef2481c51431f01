/*
 * Exposes app settings to the settings view as bindable properties, with no state of its own.
 * Every getter reads ConfigHelper.Instance and every setter writes back to it. Each setter first
 * compares against the stored value, so writing the same value neither touches the config nor
 * raises a change notification.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Wallpaper.Helpers;
using Wallpaper.ViewModel;

namespace Wallpaper.ViewModels
{
    public class ConfigViewModel : ViewModelBase
    {
        public bool IsAutoStart
        {
            get => ConfigHelper.Instance.IsAutoLaunch; set
            {
                if (IsAutoStart == value)
                {
                    return;
                }

                ConfigHelper.Instance.IsAutoLaunch = value;
                RaisePropertyChanged(nameof(IsAutoStart));
            }
        }

        public bool IsAutoUseWallpaper
        {
            get => ConfigHelper.Instance.UseWallpaperWhenLaunch; set
            {
                if (IsAutoUseWallpaper == value)
                {
                    return;
                }

                ConfigHelper.Instance.UseWallpaperWhenLaunch = value;
                RaisePropertyChanged(nameof(IsAutoUseWallpaper));
            }
        }

        public bool AutoLock
        {
            get => ConfigHelper.Instance.AutoLock; set
            {
                if (AutoLock == value)
                {
                    return;
                }

                ConfigHelper.Instance.AutoLock = value;
                RaisePropertyChanged(nameof(AutoLock));
            }
        }


        /// <summary>
        /// Any integer is passed through unchanged; no range is enforced here.
        /// </summary>
        public int AutoLockTime
        {
            get => ConfigHelper.Instance.AutoLockTime; set
            {
                if (AutoLockTime == value)
                {
                    return;
                }

                ConfigHelper.Instance.AutoLockTime = value;
                RaisePropertyChanged(nameof(AutoLockTime));
            }
        }

        public bool UnlockWithPassword
        {
            get => ConfigHelper.Instance.UnlockWithPassword; set
            {
                if (UnlockWithPassword == value)
                {
                    return;
                }

                ConfigHelper.Instance.UnlockWithPassword = value;
                RaisePropertyChanged(nameof(UnlockWithPassword));
            }
        }


        /// <summary>
        /// The config is written before the main window's callback runs, so the callback receives
        /// the new value. The null-conditional skips the call when the main window has not set
        /// OpenOrShutDownPendant.
        /// </summary>
        public bool EnablingWidgets
        {
            get => ConfigHelper.Instance.IsEnablingWidgets; set
            {
                if (EnablingWidgets == value)
                {
                    return;
                }

                ConfigHelper.Instance.IsEnablingWidgets = value;
                ViewModelLocator.Instance.MainWindowViewModel.OpenOrShutDownPendant?.Invoke(EnablingWidgets);
                RaisePropertyChanged(nameof(EnablingWidgets));
            }
        }

        /// <summary>
        /// Follows the same order: the new zoom is stored first, then the main window reacts
        /// through ChangeScaleAction. That action receives no argument.
        /// </summary>
        public int ScaleOfZoom
        {
            get => ConfigHelper.Instance.Scaleofzoom; set
            {
                if (ScaleOfZoom == value)
                {
                    return;
                }

                ConfigHelper.Instance.Scaleofzoom = value;
                ViewModelLocator.Instance.MainWindowViewModel.ChangeScaleAction?.Invoke();
                RaisePropertyChanged(nameof(ScaleOfZoom));
            }
        }
        public ConfigViewModel()
        {
        }

    }
}
