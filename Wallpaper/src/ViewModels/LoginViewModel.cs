/*
 * Shows the signed-in account's name and VIP expiry and offers sign-out. The constructor reads
 * AccountManager.Instance.CurrentAccount without a null check, so this view model may only be
 * created while an account is signed in.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Interactivity;
using System;
using Wallpaper.Helpers;
using Wallpaper.ViewModel;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using Wallpaper.Views;
using Wallpaper.Views.Dialog;
using Wallpaper.Tools;
using TorlaVex.Account;

namespace Wallpaper.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        private string expriedDate;
        private string id;
        private RelayCommand exitCommand;

        public string ExpriedDate
        {
            get { return expriedDate; }
            set
            {
                if (string.Equals(expriedDate, value, StringComparison.Ordinal))
                {
                    return;
                }

                expriedDate = value;
                RaisePropertyChanged(nameof(ExpriedDate));
            }
        }

        public string Id
        {
            get { return id; }
            set
            {
                if (string.Equals(id, value, StringComparison.Ordinal))
                {
                    return;
                }

                id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }

        public RelayCommand ExitCommand
        {
            get { return exitCommand; }
            set
            {
                if (Equals(exitCommand, value))
                {
                    return;
                }

                exitCommand = value;
                RaisePropertyChanged(nameof(ExitCommand));
            }
        }

        public LoginViewModel()
        {
            // Values are read once here and are not refreshed if the account changes later.
            // yyyy-MM-dd gives a zero-padded year-month-day string.
            ExpriedDate = AccountManager.Instance.CurrentAccount.VipExpired.ToString("yyyy-MM-dd");
            Id = AccountManager.Instance.CurrentAccount.UserName;
            ExitCommand = new RelayCommand(Exit);
        }

        /// <summary>
        /// Logs out first, then runs HandyControl's Close command with no parameter and no target
        /// element.
        /// </summary>
        public void Exit()
        {
            AccountManager.Instance.Logout();
            ControlCommands.Close.Execute(null, null);
        }
    }
}
