/*
 * Holds one entry in a beautification list: a display name, a background text, and an effect image
 * whose presence drives the IsBeautification flag. Each setter skips unchanged values and raises
 * change notifications for bindings. RemoveCommand clears the effect image of the item behind a
 * clicked list row after finding a matching entry in the list held by
 * BeautifyLtemApplicationListViewModel, which it reaches through ViewModelLocator.Instance.
 * AddCommand does nothing unless it is replaced.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows.Controls;

namespace Wallpaper.ViewModels
{
    public class BeautifyLtem : ViewModelBase
    {
        private string displayname;
        /// <summary>
        /// 名字
        /// </summary>
        public string DisplayName
        {
            get => displayname;
            set
            {
                // Ordinal comparison means values differing only in case still count as changes
                // and raise a notification.
                if (string.Equals(displayname, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                displayname = value;
                RaisePropertyChanged();
            }
        }

        private string backgroundtips;
        /// <summary>
        /// 背景文字
        /// </summary>
        public string BackgroundTips
        {
            get => backgroundtips;
            set
            {
                if (string.Equals(backgroundtips, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                backgroundtips = value;
                RaisePropertyChanged();
                Set<string>("BackgroundTips", ref backgroundtips, value);
            }
        }

        private string effectimage;
        /// <summary>
        /// 是否生效
        /// </summary>
        public string EffectImage
        {
            get => effectimage;
            set
            {
                if (string.Equals(effectimage,value,System.StringComparison.Ordinal))
                {
                    return;
                }
                effectimage = value;
                RaisePropertyChanged();
                // A null or empty image sets IsBeautification to false and any other value sets it
                // to true, so "" gives false and a path string gives true; bindings on both
                // properties are notified.
                if (string.IsNullOrEmpty(effectimage))
                {
                    IsBeautification = false;
                    RaisePropertyChanged("IsBeautification");
                }
                else
                {
                    IsBeautification = true;
                    RaisePropertyChanged("IsBeautification");
                }
            }
        }
        private bool isbeautification;
        public bool IsBeautification {
            get => isbeautification;
            set
            {
                if (isbeautification == value)
                {
                    return;
                }
                isbeautification = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// The lambda sits in a field initializer and cannot use this, so it recovers the item from
        /// the clicked ListBoxItem's DataContext; a DataContext that is not a BeautifyLtem makes
        /// the cast throw InvalidCastException.
        /// </summary>
        private RelayCommand<object> removeCommand =
        new RelayCommand<object>((item) =>
        {
            if (item is ListBoxItem listItem)
            {
                BeautifyLtem beautifyLtem = (BeautifyLtem)listItem.DataContext;
                foreach (BeautifyLtem beautify in ViewModel.ViewModelLocator.Instance.BeautifyLtemApplicationListViewModel.BeautifyLtems)
                {
                    // The match is on BackgroundTips, and it is the clicked item, not the matched
                    // list entry, whose EffectImage is cleared; the loop stops at the first match,
                    // and when nothing matches nothing changes.
                    if (beautify.BackgroundTips == beautifyLtem.BackgroundTips)
                    {
                        // Setting null also flips IsBeautification to false through the
                        // EffectImage setter.
                        beautifyLtem.EffectImage = null;
                        break;
                    
                    }
                }
            }
        });
        public RelayCommand<object> RemoveCommand
        {
            get => removeCommand;
            // Replacing the command raises a change so that bound controls pick up the new
            // instance.
            set
            {
                if (Equals(removeCommand, value))
                {
                    return;
                }
                removeCommand = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// A no-op placeholder; owners can swap in a real command through the setter, which
        /// notifies bindings of the change.
        /// </summary>
        private RelayCommand<object> addCommand = new RelayCommand<object>((item)=> { return; });

        public RelayCommand<object> AddCommand
        {
            get => addCommand;
            set
            {
                if (Equals(addCommand, value))
                {
                    return;
                }
                addCommand = value; 
                RaisePropertyChanged();
            }
        }
    }
}
