/*
 * Backs a tutorial dialog whose only action is closing. Closing clears the main window view
 * model's reference to the pendant tips window, closes that window through PendantTipsWindows, and
 * marks the pendant tips as closed on the main window view model.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using Wallpaper.Views.Dialog;
using Wallpaper.ViewModel;
using HandyControl.Tools.Extension;

namespace Wallpaper.ViewModels
{
    public class TutorialViewModel : ViewModelBase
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

        public TutorialViewModel()
        {
            CloseCommand = new RelayCommand(CloseExecute);

        }

        public void CloseExecute()
        {
            // Every step goes through ViewModelLocator.Instance, so the locator and its main
            // window view model must exist before this runs.
            ViewModelLocator.Instance.MainWindowViewModel.dragDropButtonsWindow.PendantTips = null;
            PendantTipsWindows.PendantTips.Close();

            //关闭引导
            ViewModelLocator.Instance.MainWindowViewModel.IsPendantTipsClose = true;

        }
    }
}
