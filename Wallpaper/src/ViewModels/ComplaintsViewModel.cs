/*
 * Drives a complaint form: the user enters a phone number, an order number and complaint text, may
 * attach one photo, and submits it all as a multipart request. The window registers itself through
 * ComplaintLoadedCommand into the static ComplaintsWindow. Every text handler, submit and close
 * path reads controls from that window directly, so the command must run before any of them. The
 * text-change handlers maintain the IsPhoneNumber and IsHaveCussWord flags, which SubmitMethods
 * checks before sending. On success the form is hidden and the feedback panel is shown in its
 * place.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Wallpaper.Helpers;
using Wallpaper.Models;
using Wallpaper.Properties;
using Wallpaper.Tools;
using Wallpaper.ViewModel;
using Wallpaper.Views;

namespace Wallpaper.ViewModels
{
    public class ComplaintsViewModel : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// Replacing the collection also raises IsPhotoCountLimit. Adding or removing items raises
        /// only the collection's own notifications, not this setter.
        /// </summary>
        public ObservableCollection<PhotoInfo> Photos { get => photos; set { if (Equals(photos, value)) { return; } photos = value;RaisePropertyChanged(nameof(IsPhotoCountLimit)); RaisePropertyChanged(nameof(Photos)); } }
        private ObservableCollection<PhotoInfo> photos = new ObservableCollection<PhotoInfo>();

        private string nowtiem;
        public string NowTiem
        {
            get { return nowtiem; }

            set
            {
                if (string.Equals(nowtiem, value, StringComparison.Ordinal))
                {
                    return;
                }

                nowtiem = value;
                RaisePropertyChanged(nameof(NowTiem));
            }
        }

        /// <summary>
        /// Starts at -1, meaning no selection. The early return stops SelectedPhotoIndexPlusOne
        /// from being notified when the value has not changed.
        /// </summary>
        public int SelectedPhotoIndex
        {
            get { return selectedPhotoIndex; }
            set
            {
                if (selectedPhotoIndex == value) { return; }
                Set(ref selectedPhotoIndex, value);
                RaisePropertyChanged(nameof(SelectedPhotoIndexPlusOne));
                RaisePropertyChanged(nameof(SelectedPhotoIndex));
            }
        }
        /// <summary>
        /// The selected photo's number as shown, from 1; 0 when none is selected.
        /// </summary>
        public int SelectedPhotoIndexPlusOne => SelectedPhotoIndex + 1;
        public int selectedPhotoIndex = -1;

        private PhotoInfo selectedPhoto;
        public PhotoInfo SelectedPhoto
        {
            get { return selectedPhoto; }
            set
            {
                if (Equals(selectedPhoto, value)) { return; }
                Set(ref selectedPhoto, value);
                RaisePropertyChanged(nameof(SelectedPhoto));
            }
        }

        /// <summary>
        /// Defaults to Visibility.Visible, the enum's zero value, so the form shows first while
        /// FeedbackVisibility starts collapsed.
        /// </summary>
        private Visibility complaintsvisibility;
        public Visibility ComplaintsVisibility
        {
            get { return complaintsvisibility; }
            set
            {
                if (complaintsvisibility == value)
                {
                    return;
                }

                complaintsvisibility = value;
                RaisePropertyChanged(nameof(ComplaintsVisibility));
                RaisePropertyChanged(nameof(ComplaintsVisibility));
            }
        }

        public Visibility FeedbackVisibility
        {
            get { return feedbackvisibility; }
            set
            {
                if (feedbackvisibility == value)
                {
                    return;
                }

                feedbackvisibility = value;
                RaisePropertyChanged(nameof(FeedbackVisibility));
                RaisePropertyChanged(nameof(FeedbackVisibility));
            }
        }

        private Visibility feedbackvisibility = Visibility.Collapsed;
        public string ProductName
        {
            get { return productname; }
        }
        private string productname = "桌面壁纸君";

        /// <summary>
        /// With PhotoLimit at 1, a single attached photo already reaches the limit. A null Photos
        /// makes the lifted comparison false.
        /// </summary>
        public bool IsPhotoCountLimit
        {
            get
            {
                return Photos?.Count >= PhotoLimit;
            }
        }
        #endregion
        #region ApiAddress
        /// <summary>
        /// True means the last check found no listed word. It starts true so that an untouched
        /// complaint box does not block submit.
        /// </summary>
        private bool IsHaveCussWord = true;
        private static string PhotoFormatFilePickerFilter = "Photo|*.png;*.jpg;*.bmp;*.jpeg;";
        private static int PhotoLimit = 1;
        const string Complaints_URL = "https://feedback.example/Statistics_branch/api/saveUserComplaints";

        /// <summary>
        /// One word per line of the resource text. RemoveEmptyEntries drops blank lines.
        /// </summary>
        List<string> words = Resource.CussWords.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).ToList();
        /// <summary>
        /// Static, so every instance shares it, and it holds whichever window last ran
        /// ComplaintLoadedCommand.
        /// </summary>
        public static ComplaintWindow ComplaintsWindow { get; set; }
        /// <summary>
        /// Last phone text of 11 characters or fewer, used to undo longer input.
        /// </summary>
        string record = string.Empty;
        #endregion

        /// <summary>
        /// Public delegates the view calls from its TextChanged handlers. The constructor
        /// subscribes the private handlers to them.
        /// </summary>
        public Action<object, TextChangedEventArgs> TextChangedAction;
        public Action ComplaintTextChangedAction;
        public ComplaintsViewModel()
        {
            AddPhotoByFilePickerCommand = new RelayCommand(AddPhotoByFilePickerMethods, CanExecuteAddPhotoFunction);
            RemoveSelectedPhotoCommand = new RelayCommand(RemoveSelectedPhotoMethods);
            ComplaintLoadedCommand = new RelayCommand<Window>(InitializeComplaintWindow);
            SubmitCommand = new RelayCommand(SubmitMethods);
            UnderstandCommand = new RelayCommand(UnderstandMethods);
            TextChangedAction += TextChangedMethods;
            ComplaintTextChangedAction += () => ComplaintTextChangedMethods();
        }

        public void InitializeComplaintWindow(Window window)
        {
            // The direct cast throws InvalidCastException if the passed window is not a
            // ComplaintWindow.
            ComplaintsWindow = (ComplaintWindow)window;
        }

        public RelayCommand<Window> ComplaintLoadedCommand { get => complaintLoadedCommand; set { if (Equals(complaintLoadedCommand, value)) { return; } complaintLoadedCommand = value; RaisePropertyChanged(nameof(ComplaintLoadedCommand)); } }
        private RelayCommand<Window> complaintLoadedCommand;

        public RelayCommand AddPhotoByFilePickerCommand { get => addPhotoByFilePickerCommand; set { if (Equals(addPhotoByFilePickerCommand, value)) { return; } addPhotoByFilePickerCommand = value; RaisePropertyChanged(nameof(AddPhotoByFilePickerCommand)); } }
        private RelayCommand addPhotoByFilePickerCommand;


        public RelayCommand RemoveSelectedPhotoCommand { get => removeSelectedPhotoCommand; set { if (Equals(removeSelectedPhotoCommand, value)) { return; } removeSelectedPhotoCommand = value; RaisePropertyChanged(nameof(RemoveSelectedPhotoCommand)); } }
        private RelayCommand removeSelectedPhotoCommand;
        public RelayCommand SubmitCommand { get => submitCommand; set { if (Equals(submitCommand, value)) { return; } submitCommand = value; RaisePropertyChanged(nameof(SubmitCommand)); } }
        private RelayCommand submitCommand;
        public RelayCommand UnderstandCommand { get => understandCommand; set { if (Equals(understandCommand, value)) { return; } understandCommand = value; RaisePropertyChanged(nameof(UnderstandCommand)); } }
        private RelayCommand understandCommand;
        /// <summary>
        /// Disables the add command once the photo limit is reached.
        /// </summary>
        public bool CanExecuteAddPhotoFunction()
        {
            return !IsPhotoCountLimit;
        }

        /// <summary>
        /// Keeps the same position after removal, or steps back one if the last item was removed.
        /// Example: with three photos and index 2 selected, Count becomes 2 and 2 &gt; 1, so the
        /// index becomes 1. Removing index 0 of two photos reassigns 0, which the setter ignores as
        /// unchanged. When the list empties, the index is left as it was.
        /// </summary>
        public void RemoveSelectedPhotoMethods()
        {
            if (SelectedPhoto != null)
            {
                int selectedphotoindex = SelectedPhotoIndex;
                Photos.Remove(SelectedPhoto);
                if (Photos.Count > 0)
                {
                    if (selectedphotoindex > Photos.Count - 1)
                    {
                        SelectedPhotoIndex = --selectedphotoindex;
                        return;
                    }
                    else
                    {
                        SelectedPhotoIndex = selectedphotoindex;
                    }
                }

            }
        }
        /// <summary>
        /// Rejects the whole pick if it would exceed PhotoLimit: one photo already attached plus
        /// one chosen gives 2 &gt; 1. Files are read on a worker thread, and each photo is added
        /// through the dispatcher so that Photos changes on the UI thread. Files that
        /// ReadPhotoInfoByFile cannot load are skipped without a message. After the await, the last
        /// photo is selected.
        /// </summary>
        public async void AddPhotoByFilePickerMethods()
        {
            OpenFileDialog file = new OpenFileDialog
            {
                Multiselect = true
            };
            file.Filter = PhotoFormatFilePickerFilter;
            bool? result = file.ShowDialog();
            if (result.HasValue && result.Value)
            {
                if (file.FileNames.Length + Photos.Count > PhotoLimit)
                {
                    MessageBox.Show("只能放入1张图片");
                    return;
                }
                await Task.Run(() =>
                {
                    for (int i = 0; i < file.FileNames.Length; i++)
                    {
                        PhotoInfo photo = ReadPhotoInfoByFile(file.FileNames[i]);
                        if (photo != null)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                Photos.Add(photo);
                                NowTiem = photo.CreateTime.ToString();
                            });

                        }
                    }
                });
                SelectedPhotoIndex = Photos.Count - 1;
            }
        }
        /// <summary>
        /// Returns null for an empty path or a missing file. Otherwise it loads the whole file into
        /// memory and records BitmapTool.IsImageDamage's result for the bytes, without rejecting
        /// damaged images.
        /// </summary>
        public PhotoInfo ReadPhotoInfoByFile(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                if (File.Exists(path))
                {
                    var photo = new PhotoInfo()
                    {
                        FileName = new FileInfo(path).Name,
                        FilePath = path,
                        BinaryData = File.ReadAllBytes(path),

                    };
                    photo.IsDamageImage = BitmapTool.IsImageDamage(photo.BinaryData);
                    return photo;
                }
            }
            return null;
        }
        /// <summary>
        /// Caps the phone box at 11 characters. Text of that length or shorter is remembered in
        /// record and clears IsPhoneNumber. Longer text is replaced by record, so pasting 12 digits
        /// over a valid 11 brings the 11 back. Only at exactly 11 characters is the pattern
        /// checked: a miss turns the border red and leaves the flag false, while a match restores
        /// the grey border and sets the flag true.
        /// </summary>
        private void TextChangedMethods(object s, TextChangedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {

                var phone = ComplaintsWindow.MobilePhoneText.Text.Trim();
                if (phone.Length <= 11)
                {
                    record = phone;

                    IsPhoneNumber = false;
                }
                if (phone.Length > 11)
                {
                    ComplaintsWindow.MobilePhoneText.Text = record;
                    phone = record;

                }
                if (phone.Length == 11)
                {
                    if (Regex.IsMatch(phone, "^0?(13[0-9]|14[5-9]|15[012356789]|16[2567]|17[0-8]|18[0-9]|19[0-35-9])[0-9]{8}$") == false)
                    {
                        ComplaintsWindow.PhoneBorder.BorderBrush = Brushes.Red;
                        IsPhoneNumber = false;
                        return;
                    }
                    else
                    {
                        ComplaintsWindow.PhoneBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D9D9D9"));
                        IsPhoneNumber = true;
                    }
                }
            });
        }
        /// <summary>
        /// Uses an ordinal, case-sensitive substring search, so a listed word inside a longer word
        /// still counts. The first match marks the border red and stops the scan.
        /// </summary>
        private void ComplaintTextChangedMethods()
        {
            foreach (var word in words)
            {
                if (ComplaintsWindow.ComplaintDetails.Text.Contains(word))
                {
                    ComplaintsWindow.ComplaintDetailsBorder.BorderBrush = Brushes.Red;
                    IsHaveCussWord = false;
                    return;
                }
            }
            ComplaintsWindow.ComplaintDetailsBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D9D9D9"));
            IsHaveCussWord = true;
        }
        /// <summary>
        /// False until the phone box holds 11 characters matching the pattern, so submit refuses a
        /// form whose phone box was never edited.
        /// </summary>
        private bool IsPhoneNumber;
        /// <summary>
        /// Checks run in order: phone, wording, then empty complaint. The first failure shows a
        /// message and stops.
        /// </summary>
        public void SubmitMethods()
        {
            if (IsPhoneNumber == false)
            {
                MessageBox.Show("请输入正确手机号");
                return;
            }
            if (IsHaveCussWord == false)
            {
                MessageBox.Show("请文明用语");
                return;
            }
            if (ComplaintsWindow.ComplaintDetails == null || string.IsNullOrWhiteSpace(ComplaintsWindow.ComplaintDetails.Text))
            {
                MessageBox.Show("投诉内容不能为空");
                return;
            }

            var files = new List<PhotoInfo>();
            if (Photos != null)
            {
                foreach (var photo in Photos)
                {
                    files.Add(photo);
                }
            }
            string currentversion = Assembly.GetExecutingAssembly().GetName().Version.ToString(3);

            var multipartdata = new Dictionary<string, object>();
            multipartdata.Add("appBundle", "YOUR_APP_BUNDLE_ID");
            multipartdata.Add("phoneNo", ComplaintsWindow.MobilePhoneText.Text);
            multipartdata.Add("orderNo", ComplaintsWindow.OrderNumber.Text);
            // Null when no account is signed in; the entry is still added.
            multipartdata.Add("userId", TorlaVex.Account.AccountManager.Instance.CurrentAccount?.Id);
            // The version and App.platform are appended to the complaint text rather than added as
            // separate fields.
            multipartdata.Add("reasons", ComplaintsWindow.ComplaintDetails.Text + "\r\n版本号：" + currentversion + "\r\n渠道：" + App.platform);
            multipartdata.Add("systemType", "windows");
            multipartdata.Add("appName", productname);
            var multipartrequest = new MultipartRequest(Complaints_URL, multipartdata, files);
            // run returns the reply text directly, so this method waits for the request to finish.
            string result = multipartrequest.run();
            // Success is judged by any occurrence of 200 anywhere in the reply text.
            if (result.Contains("200"))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ComplaintsVisibility = Visibility.Collapsed;
                    FeedbackVisibility = Visibility.Visible;
                    // Sets the window height to 420 for the feedback view.
                    ComplaintsWindow.Height = 420;
                });

            }
            else
            {
                MessageBox.Show("投诉失败");
            }
        }


        /// <summary>
        /// Closes the shared window, so ComplaintLoadedCommand must have run first.
        /// </summary>
        public void UnderstandMethods()
        {
            ComplaintsWindow.Close();
        }
    }
}
