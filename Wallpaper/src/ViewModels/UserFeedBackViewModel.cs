/*
 * Backs the feedback dialog: the user picks one of three ratings, a contact type and number, and
 * optional text. Submitting sends these through AnalysisReportHelper.Report_UserFeedBack and
 * closes the dialog through HandyControl's Close routed command. The submit command is enabled
 * only while ContactNo has text, and the ContactNo setter keeps that state up to date. The rating
 * flags are read in a fixed order at submit time, so the first flag that is set wins.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Interactivity;
using System;
using System.Windows;
using Wallpaper.Helpers;

namespace Wallpaper.ViewModels
{
    /// <summary>
    /// Collects a rating, a description and a contact, and reports them. Submitting requires a
    /// contact.
    /// </summary>
    public  class UserFeedBackViewModel : ViewModelBase
    {
        string contactNo;

        /// <summary>
        /// 联系方式（手机号或邮箱）
        /// </summary>
        public string ContactNo
        {
            get => contactNo;
            set
            {
                if (string.Equals(contactNo , value, StringComparison.Ordinal))
                {
                    return;
                }
                // The comparison is ordinal, so a change in case alone counts as a change.
                // Set stores the value and raises the change; RaiseCanExecuteChanged then makes
                // the submit button re-query its enabled state, which depends on ContactNo.
                // CanExecute depends on ContactNo, so the command has to be queried again after
                // every change.
                Set(() => ContactNo, ref contactNo, value);
                SubmmitCommand.RaiseCanExecuteChanged();

                RaisePropertyChanged(() => this.ContactNo);
            }
        }

        string feedBack;

        /// <summary>
        /// 请描述您遇到的问题
        /// </summary>
        public string FeedBack
        {
            get => feedBack;
            set
            {
                if (string.Equals(feedBack , value, StringComparison.Ordinal))
                {
                    return;
                }
                Set(() => FeedBack, ref feedBack, value);
                RaisePropertyChanged(() => this.FeedBack);
            }
        }

        /// <summary>
        /// Defaults to true, so a rating is already selected before the user touches the choices.
        /// Best is selected by default.
        /// </summary>
        bool isBestEvluation = true;


        public bool IsBestEvluation
        {
            get => isBestEvluation;
            set
            {
                if (isBestEvluation == value)
                {
                    return;
                }
                Set(() => IsBestEvluation, ref isBestEvluation, value);
                RaisePropertyChanged(() => this.IsBestEvluation);
            }
        }

        bool isGoodEvluation;

        public bool IsGoodEvluation
        {
            get => isGoodEvluation;
            set
            {
                if (isGoodEvluation == value)
                {
                    return;
                }
                Set(() => IsGoodEvluation, ref isGoodEvluation, value);
                RaisePropertyChanged(() => this.IsGoodEvluation);
            }
        }

        bool isWorstEvluation;

        public bool IsWorstEvluation
        {
            get => isWorstEvluation;
            set
            {
                if (isWorstEvluation == value)
                {
                    return;
                }
                Set(() => IsWorstEvluation, ref isWorstEvluation, value);
                RaisePropertyChanged(() => this.IsWorstEvluation);
            }
        }


        bool isReport;

        /// <summary>
        /// 已经提交反馈上报
        /// </summary>
        public bool IsReport
        {
            get => isReport;
            private set
            {
                if (isReport == value)
                {
                    return;
                }

                isReport = value;
                RaisePropertyChanged(() => this.IsReport);
            }

        }


        RelayCommand submmitCommand;

        /// <summary>
        /// 提交
        /// </summary>
        public RelayCommand SubmmitCommand
        {
            get => submmitCommand;
            set
            {
                if (submmitCommand == value)
                {
                    return;
                }

                submmitCommand = value;
                RaisePropertyChanged(() => this.SubmmitCommand);
            }
        }


        string selectedContactType;

        /// <summary>
        /// 选择一个其中的选项
        /// </summary>
        public string SelectedContactType
        {
            get => selectedContactType;
            set
            {
                if (string.Equals(selectedContactType , value, StringComparison.Ordinal))
                {
                    return;
                }
                Set(() => SelectedContactType, ref selectedContactType, value);
                RaisePropertyChanged(() => this.SelectedContactType);
            }
        }

        public UserFeedBackViewModel()
        {

            // The second delegate keeps the command disabled while ContactNo is null or empty, so
            // feedback can't be submitted through it without a contact number.
            // The command starts disabled because ContactNo is null. Any non-empty text enables
            // it, including whitespace. The false leaves keepTargetAlive off.
            SubmmitCommand = new RelayCommand(SummitCommandHandle, () => !String.IsNullOrEmpty(ContactNo), false);
        }




        /// <summary>
        ///     意见反馈
        /// </summary>
        public void SummitCommandHandle()
        {
            // Flags are checked in the order Best, Good, Worst: if Best and Good are both true,
            // "Best" is sent, and with none set the value also falls back to "Best".
            var evluation = "";
            if (IsBestEvluation)
            {
                evluation = "Best";
            }
            else if (IsGoodEvluation)
            {
                evluation = "Good";
            }
            else if (IsWorstEvluation)
            {
                evluation = "Worst";
            }
            else
            {
                evluation = "Best";
            }

            // FeedBack and SelectedContactType may still be null here; the command's can-execute
            // check only requires ContactNo.
            AnalysisReportHelper.Report_UserFeedBack(evluation, FeedBack, SelectedContactType, ContactNo);

            // With a null target, the routed Close command starts at the element that has keyboard
            // focus and bubbles up to whichever container handles it.
            // The command runs with no target, so WPF routes it from the element that has keyboard
            // focus.
            HandyControl.Interactivity.ControlCommands.Close?.Execute(null, null);
        }
    }
}
