using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Interactivity;
using System;

namespace Wallpaper.ViewModels
{
    /// <summary>
    /// Collects a rating, a description and a contact, and reports them. Submitting requires a
    /// contact.
    /// </summary>
    public class UserFeedBackViewModel : ViewModelBase
    {
        string contactNo;
        /// <summary>
        /// 联系方式（手机号或邮箱）
        /// </summary>
        public string ContactNo
        {
            get
            {
                return contactNo;
            }
            set
            {
                // The comparison is ordinal, so a change in case alone counts as a change.
                if (String.Equals(contactNo, value, StringComparison.Ordinal))
                    return;

                Set(ref contactNo, value);
                // CanExecute depends on ContactNo, so the command has to be queried again after
                // every change.
                SubmmitCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged();
            }
        }


        string feedBack;
        /// <summary>
        /// 请描述您遇到的问题
        /// </summary>
        public string FeedBack
        {
            get
            {
                return feedBack;
            }
            set
            {
                if (String.Equals(feedBack, value, StringComparison.Ordinal))
                    return;
                
                Set(ref feedBack, value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Best is selected by default.
        /// </summary>
        bool isBestEvluation = true;

        public bool IsBestEvluation
        {
            get
            {
                return isBestEvluation;
            }
            set
            {
                if (isBestEvluation == value)
                    return;

                Set(ref isBestEvluation, value);

                RaisePropertyChanged();
            }
        }


        bool isGoodEvluation;

        public bool IsGoodEvluation
        {
            get
            {
                return isGoodEvluation;
            }
            set
            {
                if (isGoodEvluation == value)
                    return;

                Set(ref isGoodEvluation, value);

                RaisePropertyChanged();
            }
        }

        bool isWorstEvluation;

        public bool IsWorstEvluation
        {
            get
            {
                return isWorstEvluation;
            }
            set
            {
                if (isWorstEvluation == value)
                    return;

                Set(ref isWorstEvluation, value);

                RaisePropertyChanged();
            }
        }

        bool isReport;
        /// <summary>
        /// 已经提交反馈上报
        /// </summary>
        public bool IsReport
        {
            get
            {
                return isReport;
            }
            private set
            {
                if (isReport == value)
                    return;
                
                isReport = value;
                RaisePropertyChanged();
            }
        }

        RelayCommand _submmitCommand;
        /// <summary>
        /// 提交
        /// </summary>
        public RelayCommand SubmmitCommand
        {
            get
            {
                return _submmitCommand;
            }
            set
            {
                if (Equals(_submmitCommand, value))
                {
                    return;
                }

                _submmitCommand = value;
                RaisePropertyChanged();
            }
        }

        string selectedContactType;
        /// <summary>
        /// 选择一个其中的选项
        /// </summary>
        public string SelectedContactType
        {
            get
            {
                return selectedContactType;
            }
            set
            {
                if (String.Equals(selectedContactType, value, StringComparison.Ordinal))
                    return;

                Set(ref selectedContactType, value);
                RaisePropertyChanged();
            }
        }

        public UserFeedBackViewModel()
        {
            // The command starts disabled because ContactNo is null. Any non-empty text enables
            // it, including whitespace. The false leaves keepTargetAlive off.
            SubmmitCommand = new RelayCommand(SummitCommandHandle, () => !String.IsNullOrEmpty(ContactNo), false);
        }

        /// <summary>
        /// Priority is Best, then Good, then Worst. If Good and Worst are both true, "Good" is
        /// sent. If none is set, it falls back to "Best".
        /// </summary>
        public void SummitCommandHandle()
        {
            string evaluation = "";
            if (IsBestEvluation)
            {
                evaluation = "Best";
            }
            else if (IsGoodEvluation)
            {
                evaluation = "Good";
            }
            else if (IsWorstEvluation)
            {
                evaluation = "Worst";
            }
            else
            {
                evaluation = "Best";
            }

            Helpers.AnalysisReportHelper.Report_UserFeedBack(evaluation, FeedBack, SelectedContactType, ContactNo);

            // The command runs with no target, so WPF routes it from the element that has keyboard
            // focus.
            ControlCommands.Close?.Execute(null, null);
        }
    }
}
