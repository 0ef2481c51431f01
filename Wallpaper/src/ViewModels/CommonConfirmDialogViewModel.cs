/*
 * Backs a two-button confirm dialog. The view binds Content, CancelContent and ConfirmContent for
 * its texts, and binds the two commands to its buttons. Each command stores a code in Result (0
 * for cancel, 1 for confirm) and then runs CloseAction, which the HandyControl dialog host
 * supplies through IDialogResultable<int>. Result must be set before CloseAction runs, so that
 * whoever awaits the dialog reads the choice that was made.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;

namespace Wallpaper.ViewModels
{
    public class CommonConfirmDialogViewModel : ViewModelBase, IDialogResultable<int>
    {
        private RelayCommand cancelCommand;
        private RelayCommand confirmCommand;
        private string content;
        private string cancelContent;
        private string confirmContent;
        private int result;
        /// <summary>
        /// Null until the hosting dialog assigns it. Until then, both commands only set Result.
        /// </summary>
        private Action closeAction;

        public RelayCommand CancelCommand
        {
            get { return cancelCommand; }
            set
            {
                if (Equals(cancelCommand, value))
                {
                    return;
                }

                cancelCommand = value;
                RaisePropertyChanged(nameof(CancelCommand));
            }
        }

        public RelayCommand ConfirmCommand
        {
            get { return confirmCommand; }
            set
            {
                if (Equals(confirmCommand, value))
                {
                    return;
                }

                confirmCommand = value;
                RaisePropertyChanged(nameof(ConfirmCommand));
            }
        }

        public string Content
        {
            get { return content; }
            set
            {
                if (string.Equals(content, value, StringComparison.Ordinal))
                {
                    return;
                }

                content = value;
                RaisePropertyChanged(nameof(Content));
            }
        }

        public string CancelContent
        {
            get { return cancelContent; }
            set
            {
                if (string.Equals(cancelContent, value, StringComparison.Ordinal))
                {
                    return;
                }

                cancelContent = value;
                RaisePropertyChanged(nameof(CancelContent));
            }
        }

        public string ConfirmContent
        {
            get { return confirmContent; }
            set
            {
                if (string.Equals(confirmContent, value, StringComparison.Ordinal))
                {
                    return;
                }

                confirmContent = value;
                RaisePropertyChanged(nameof(ConfirmContent));
            }
        }

        /// <summary>
        /// Starts at 0, so a dialog that closes without either button reports the same code as
        /// cancel.
        /// </summary>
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
        /// Neither command gets a CanExecute predicate, so both buttons stay enabled at all times.
        /// </summary>
        public CommonConfirmDialogViewModel()
        {
            CancelCommand = new RelayCommand(Cancel);
            ConfirmCommand = new RelayCommand(Confirm);
        }

        /// <summary>
        /// Cancel and Confirm differ only in the code they store. The null-conditional call lets
        /// them run even when no host has attached a CloseAction.
        /// </summary>
        private void Cancel()
        {
            Result = 0;
            CloseAction?.Invoke();
        }

        private void Confirm()
        {
            Result = 1;
            CloseAction?.Invoke();
        }
    }
}
