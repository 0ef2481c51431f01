/*
 * Backs a dialog whose only action is closing, implementing HandyControl's IDialogResultable<bool>
 * contract so that the dialog can hand back a result.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using System;

namespace Wallpaper.ViewModels.ViewModels
{
    public class CustomerServiceViewModel : ViewModelBase, IDialogResultable<bool>
    {
        private bool _Result;

        /// <summary>
        /// Supplied by whoever shows the dialog; CloseExecute invokes it after setting Result.
        /// </summary>
        private Action _CloseAction;

        private RelayCommand _CloseCommand;

        public bool Result
        {
            get { return _Result; }
            set
            {
                if (_Result == value)
                    return;
                _Result = value;
                RaisePropertyChanged(nameof(Result));
            }
        }

        /// <summary>
        /// 关闭程序的action
        /// </summary>
        public Action CloseAction
        {
            get { return _CloseAction; }
            set
            {
                if (object.Equals(_CloseAction, value))
                    return;
                _CloseAction = value;
                RaisePropertyChanged(nameof(CloseAction));
            }
        }

        public RelayCommand CloseCommand
        {
            get => _CloseCommand;
            set
            {
                if (object.Equals(_CloseCommand, value))
                    return;
                _CloseCommand = value;
                RaisePropertyChanged(nameof(CloseCommand));
            }
        }

        public CustomerServiceViewModel()
        {
            CloseCommand = new RelayCommand(CloseExecute);
        }

        public void CloseExecute()
        {
            // Closing always reports false, then calls CloseAction if one was supplied; when none
            // is set, only Result changes.
            Result = false;
            CloseAction?.Invoke();
        }
    }
}
