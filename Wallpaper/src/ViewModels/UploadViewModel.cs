/*
 * Runs the upload dialog: the user picks a wallpaper type (0 for pictures, 1 for videos), selects
 * a file, a category, free-text tags, a name and a phone number, and then uploads. The type drives
 * everything else: GetWallpaperCategorys refills the category list and sets WallpaperTypeIndex,
 * UploadWallpaperSelect chooses its file filter from that index, and GetWallpaperThumbnail builds
 * the preview from it. The tag text and the Wallpaper_Tags chips are kept in step by the focus and
 * remove handlers. Upload first runs CheckAllNeed, then stores the file under a key built from
 * time, account and name, reports the upload and closes through CloseAction with Result 0.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MediaInfo;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Wallpaper.DataSource.Helper;
using Wallpaper.Helper;
using Wallpaper.Helpers;
using TorlaVex.Account;
using HandyControl.Tools.Extension;

namespace Wallpaper.ViewModels
{
    /// <summary>
    /// Implements IDialogResultable&lt;int&gt; so a dialog host can read Result and supply
    /// CloseAction; both ways out of the dialog leave Result at 0.
    /// </summary>
    public class UploadViewModel : ViewModelBase,IDialogResultable<int>
    {
        #region Ctors

        public UploadViewModel()
        {
            // Both collections are created before GetWallpaperCategorys runs, because that method
            // clears Wallpaper_Categorys.
            Wallpaper_Categorys = new ObservableCollection<string>();

            Wallpaper_Tags = new ObservableCollection<string>();

            WallpaperTypeChangedCommand = new RelayCommand<string>(GetWallpaperCategorys);
            WallpaperSelectFileCommand = new RelayCommand(UploadWallpaperSelect);
            UploadCommand = new RelayCommand(Upload);
            CloseCommand = new RelayCommand(Close);

            // Starts in type 1, matching the field default of wallpaperTypeIndex, and fills the
            // category list for that type.
            GetWallpaperCategorys("1");
        }

        #endregion


        #region Property

        /// <summary>
        /// Other methods branch on exactly 0 (pictures) and 1 (videos), as the file filters and the
        /// thumbnail logic show.
        /// </summary>
        int wallpaperTypeIndex = 1;
        public int WallpaperTypeIndex
        {
            get => wallpaperTypeIndex;
            set 
            {
                if (wallpaperTypeIndex == value)
                    return;

                wallpaperTypeIndex = value;

                // IsDynamicWallpaperType is computed from this field and has no setter, so its
                // change has to be raised here or bindings to it would go stale.
                RaisePropertyChanged(() => IsDynamicWallpaperType);
                RaisePropertyChanged(() => WallpaperTypeIndex);
            }
        }
        public bool IsDynamicWallpaperType => WallpaperTypeIndex == 1;

        string wallpaperCategory;
        public string WallpaperCategory
        {
            get => wallpaperCategory;
            set
            {
                if (string.Equals(this.wallpaperCategory, value, StringComparison.Ordinal)) return;
                this.wallpaperCategory = value;
                RaisePropertyChanged(() => this.WallpaperCategory);
            }
        }

        string wallpaperFilePath;
        public string WallpaperFilePath
        {
            get => wallpaperFilePath;
            set
            {
                if (string.Equals(this.wallpaperFilePath, value, StringComparison.Ordinal)) return;
                this.wallpaperFilePath = value;
                RaisePropertyChanged(() => this.WallpaperFilePath);
            }
        }


        System.Windows.Media.ImageSource wallpaperThumbnail;

        public System.Windows.Media.ImageSource WallpaperThumbnail
        {
            get { return wallpaperThumbnail; }
            set {
                if (System.Windows.Media.ImageSource.Equals(this.wallpaperThumbnail, value)) return;
                this.wallpaperThumbnail = value;
                RaisePropertyChanged(() => this.WallpaperThumbnail);
            }
        }



        /// <summary>
        /// Chips built from WallpaperTag when the tag box loses focus; the tag handlers keep this
        /// list and the text in step.
        /// </summary>
        ObservableCollection<string> wallpaper_Tags;

        public ObservableCollection<string> Wallpaper_Tags
        {
            get => this.wallpaper_Tags;
            set
            {
                if (Equals(this.wallpaper_Tags, value)) return;
                this.wallpaper_Tags = value;
                RaisePropertyChanged(() => this.Wallpaper_Tags);
            }
        }


        /// <summary>
        /// Category names for the current type, refilled by GetWallpaperCategorys on every type
        /// change.
        /// </summary>
        ObservableCollection<string> wallpaper_Categorys;

        public ObservableCollection<string> Wallpaper_Categorys
        {
            get => this.wallpaper_Categorys;
            set
            {
                if (Equals(this.wallpaper_Categorys, value)) return;
                this.wallpaper_Categorys = value;
                RaisePropertyChanged(() => this.Wallpaper_Categorys);
            }
        }

        /// <summary>
        /// True while the chips are shown in place of the raw tag text; set by the focus and remove
        /// handlers.
        /// </summary>
        bool isWallpaperShowTag;
        public bool IsWallpaperShowTag
        {
            get => this.isWallpaperShowTag;
            set
            {
                if (this.isWallpaperShowTag == value) return;
                this.isWallpaperShowTag = value;
                RaisePropertyChanged(() => this.IsWallpaperShowTag);
            }
        }


        bool isWallpaperShowThumbnail;
        public bool IsWallpaperShowThumbnail
        {
            get => this.isWallpaperShowThumbnail;
            set
            {
                if (this.isWallpaperShowThumbnail == value) return;
                this.isWallpaperShowThumbnail = value;
                RaisePropertyChanged(() => this.IsWallpaperShowThumbnail);
            }
        }


        string wallpaperTag;
        public string WallpaperTag
        {
            get => wallpaperTag;
            set
            {
                if (string.Equals(this.wallpaperTag, value, StringComparison.Ordinal)) return;
                this.wallpaperTag = value;
                RaisePropertyChanged(() => this.WallpaperTag); 
            }
        }


        /// <summary>
        /// True only while the storage call in Upload is running.
        /// </summary>
        bool isUpload;

        public bool IsUpload
        {
            get => isUpload;
            set
            {
                if (isUpload == value) return;
                isUpload = value;
                RaisePropertyChanged(() => this.IsUpload);
            }
        }

        string wallpaperUploadName;
        public string WallpaperUploadName
        {
            get => wallpaperUploadName;
            set
            {
                if (string.Equals(this.wallpaperUploadName, value, StringComparison.Ordinal)) return;
                this.wallpaperUploadName = value;
                RaisePropertyChanged(() => this.WallpaperUploadName);
            }
        }

        string wallpaperComment;

        public string WallpaperComment
        {
            get => wallpaperComment;
            set
            {
                if (string.Equals(wallpaperComment, value, StringComparison.Ordinal))
                    return;

                wallpaperComment = value;
                RaisePropertyChanged(() => WallpaperComment);
            }
        }

        /// <summary>
        /// Checked by ValidatePhoneNumber when the user uploads.
        /// </summary>
        string phoneNo;
        public string PhoneNo
        {
            get => this.phoneNo;
            set
            {
                if (string.Equals(this.phoneNo, value, StringComparison.Ordinal)) return;
                this.phoneNo = value;
                RaisePropertyChanged(() => this.PhoneNo);
            }
        }


        RelayCommand<string> wallpaperTypeChangedCommand;
        public RelayCommand<string> WallpaperTypeChangedCommand
        {
            get => wallpaperTypeChangedCommand;
            set
            {
                if (wallpaperTypeChangedCommand == value) return;
                wallpaperTypeChangedCommand = value;
                RaisePropertyChanged(() => this.WallpaperTypeChangedCommand);
            }
        }


        RelayCommand wallpaperSelectFileCommand;

        public RelayCommand WallpaperSelectFileCommand
        {
            get => wallpaperSelectFileCommand;
            set
            {
                if (wallpaperSelectFileCommand == value)
                    return;

                wallpaperSelectFileCommand = value;
                RaisePropertyChanged(() => this.WallpaperSelectFileCommand);
            }
        }

        RelayCommand<string> wallpaperCategorySelectedCommand;
        public RelayCommand<string> WallpaperCategorySelectedCommand
        {
            get => wallpaperCategorySelectedCommand;
            set
            {
                if (wallpaperCategorySelectedCommand == value) return;
                wallpaperCategorySelectedCommand = value;
                RaisePropertyChanged(() => this.WallpaperCategorySelectedCommand);

            }
        }

        RelayCommand uploadCommand;
        public RelayCommand UploadCommand
        {
            get => uploadCommand;
            set
            {
                if (uploadCommand == value)
                    return;

                uploadCommand = value;
                RaisePropertyChanged(() => this.UploadCommand);
            }
        }
        

        RelayCommand closeCommand;
        public RelayCommand CloseCommand
        {
            get => closeCommand;
            set
            {
                if (closeCommand == value)
                    return;

                closeCommand = value;
                RaisePropertyChanged(() => this.CloseCommand);
            }
        }

        /// <summary>
        /// The value the dialog host reads; both Close and a finished Upload set it to 0.
        /// </summary>
        int result;
        public int Result
        {
            get => result;
            set
            {
                if (result == value)
                    return;

                result = value;
                RaisePropertyChanged(() => this.Result);
            }
        }

        Action closeAction;
        public Action CloseAction
        {
            get => closeAction;
            set
            {
                if (Equals(closeAction, value))
                    return;

                closeAction = value;
                RaisePropertyChanged(() => this.CloseAction);
            }
        }



        #endregion
        #region Methods

        /// <summary>
        /// Leaves without uploading; Result is written before CloseAction so it is already in place
        /// when the dialog closes.
        /// </summary>
        public void Close()
        {
            Result = 0;
            CloseAction?.Invoke();
        }


        /// <summary>
        /// Async void so it can be bound directly as a RelayCommand action; validation runs
        /// synchronously first, and nothing is sent unless every check passes.
        /// </summary>
        public async void Upload()
        {
            var checkResult = CheckAllNeed();
            if (checkResult.Length != 0)
            {
                // All messages are shown together, one per line, so the user can fix every problem
                // in one pass.
                MessageBox.Show(string.Join("\r\n", checkResult));
                return;
            }

            // The extension keeps its leading dot and follows the category, the last segment of
            // the key, e.g. a name "Sea", the category "Nature" and a .mp4 file end the key in
            // "_Sea_Nature.mp4".
            var ext = Path.GetExtension(WallpaperFilePath);

            var name = WallpaperUploadName;

            var useId = AccountManager.Instance.CurrentAccount.UserName;
            var username = AccountManager.Instance.CurrentAccount.NickName;
            // Fourteen digits, from year down to second, placed at the front of the key.
            var date = DateTime.Now.ToString("yyyyMMddHHmmss");

            // Path.Combine adds no separator because the prefix already ends in '/', giving
            // wallpaper_upload/{date}_{user id}_{nickname}_{name}_{category}{ext}.
            var ossPath = Path.Combine("wallpaper_upload/", date + "_" + useId + "_" + username + "_" + name + "_" + WallpaperCategory + ext);

            // IsUpload brackets the storage call, which runs on a worker thread through Task.Run
            // so the dialog stays responsive; the await resumes on the UI thread before IsUpload
            // is cleared.
            IsUpload = true;
            try
            {
                await Task.Run(()=> DataSourceHelper.UploadFile(ossPath, WallpaperFilePath));
            }
            catch (Exception ex)
            {
                // A failed upload keeps the dialog open, so the user can try again or close it.
                IsUpload = false;
                MessageBox.Show(ex.Message);
                return;
            }
            IsUpload = false;


            // The report is sent only after the upload call has returned, and then the dialog
            // closes with Result 0.
            AnalysisReportHelper.Report_UploadWallpaper(useId, username, WallpaperUploadName, WallpaperTag, WallpaperComment, PhoneNo);
            Result = 0;
            CloseAction?.Invoke();
        }


        /// <summary>
        /// Stores the chosen category name; CheckAllNeed rejects an upload while it is null or
        /// empty.
        /// </summary>
        public void OnWallpaperCategorySelected(string content)
        {
            WallpaperCategory = content;
        }

        /// <summary>
        /// Turns the free text into distinct chips: splitting on single spaces yields empty pieces
        /// where spaces repeat, and those are skipped, as are repeated tags. For "sea  sky sea" the
        /// chips become sea and sky.
        /// </summary>
        public void OnWallpaperTagLostFocus()
        {
            if (string.IsNullOrWhiteSpace(WallpaperTag))
            {
                IsWallpaperShowTag = false;
                Wallpaper_Tags.Clear();
            }
            else
            {
                Wallpaper_Tags.Clear();
                IsWallpaperShowTag = true;

                foreach (var item in WallpaperTag.Split(' '))
                {
                    if (!string.IsNullOrWhiteSpace(item)&&!Wallpaper_Tags.Contains(item))
                        Wallpaper_Tags.Add(item);
                }

                // Writing the joined chips back makes the text match the chips, so "sea  sky sea"
                // becomes "sea sky" and a later edit starts from that cleaned form.
                WallpaperTag = string.Join(" ", Wallpaper_Tags);

            }

        }



        /// <summary>
        /// Removes one chip and rebuilds WallpaperTag from the chips left, so the text never keeps
        /// a removed tag; once no chips remain, the raw text view comes back.
        /// </summary>
        public void OnRemoveWallpaperTag(string content)
        {
            if (Wallpaper_Tags.Contains(content))
            {
                Wallpaper_Tags.Remove(content);
                WallpaperTag = string.Join(" ", Wallpaper_Tags);
            }

            if (Wallpaper_Tags.Count == 0)
            {
                IsWallpaperShowTag = false;
            }

        }


        /// <summary>
        /// Hides the chips so the user edits the raw text; the chips are rebuilt when focus leaves.
        /// </summary>
        public void OnWallpaperTagGotFocus()
        {
            IsWallpaperShowTag = false;
        }


        /// <summary>
        /// The list and the selected category are cleared first, so a category of the other type
        /// can't stay selected; a type other than "0" or "1" leaves the list empty and the type
        /// index unchanged.
        /// </summary>
        public void GetWallpaperCategorys(string type)
        {
            Wallpaper_Categorys.Clear();
            WallpaperCategory = null;

            if (type == "0")
            {
                WallpaperTypeIndex = 0;

                IsWallpaperShowThumbnail = false;

                foreach (var item in DataSourceHelper.OssDS.Categorys_0)
                {
                    // These two names are left out of both lists, so neither can be chosen for an
                    // upload.
                    if (item == "首页" || item == "最新")
                        continue;
                    Wallpaper_Categorys.Add(item);
                }
            }
            else if (type == "1")
            {
                WallpaperTypeIndex = 1;

                // Hides any thumbnail that was built under the previous type.
                IsWallpaperShowThumbnail = false;

                foreach (var item in DataSourceHelper.OssDS.Categorys_1)
                {
                    if (item == "首页" || item == "最新")
                        continue;

                    Wallpaper_Categorys.Add(item);
                }

            }

        }


        /// <summary>
        /// Chooses how to build the preview from WallpaperTypeIndex, not from the file's extension,
        /// so it relies on the file dialog filter having matched the type.
        /// </summary>
        public void GetWallpaperThumbnail(string file)
        {
            if (WallpaperTypeIndex == 1) //视频
            {
                // A new GUID name on each call keeps frames from different picks from overwriting
                // each other in the temp folder.
                var framePath =Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".png");

                // Hands VideoHelper.ExtractFrame the video, the fresh .png path and TimeSpan.Zero;
                // the image at that path is then loaded as the preview.
                VideoHelper.ExtractFrame(file, framePath, TimeSpan.Zero);

                var imageSource = new BitmapImage();
                imageSource.BeginInit();
                imageSource.UriSource = new Uri(framePath, UriKind.Absolute);
                imageSource.EndInit();
                WallpaperThumbnail = imageSource;
                IsWallpaperShowThumbnail = true;
            }

            if (WallpaperTypeIndex == 0)
            {
                // Pictures are previewed straight from their own path, with no temporary copy.
                var imageSource = new BitmapImage();
                imageSource.BeginInit();
                imageSource.UriSource = new Uri(file, UriKind.Absolute);
                imageSource.EndInit();
                WallpaperThumbnail = imageSource;
                IsWallpaperShowThumbnail = true;
            }
        }



        /// <summary>
        /// The filter is picked from the current type, so only files of that kind are offered; with
        /// an index other than 0 or 1 no filter is set.
        /// </summary>
        public void UploadWallpaperSelect()
        {
            var fileDialog = new OpenFileDialog
            {
                CheckFileExists = true,
                Multiselect = false
            };

            if (WallpaperTypeIndex == 0)
            {
                fileDialog.Filter = "图片|*.jpg;*.jpeg;*.png;*.bmp;*.webp;";
            }
            else if (WallpaperTypeIndex == 1)
            {
                fileDialog.Filter = "视频文件 | *.mp4; *.avi; *.mkv; *.mov; *.wmv; *.flv";
            }

            // ShowDialog returns bool?, and Value is false on cancel, so nothing changes in that
            // case; the thumbnail is built before WallpaperFilePath is stored.
            if (fileDialog.ShowDialog().Value)
            {
                GetWallpaperThumbnail(fileDialog.FileName);
                WallpaperFilePath = fileDialog.FileName;
            }
        }


        /// <summary>
        /// Collects every failed rule instead of stopping at the first one; an empty array means
        /// the upload may go ahead.
        /// </summary>
        private string[] CheckAllNeed()
        {
            var result = new List<string>();

            if (string.IsNullOrEmpty(WallpaperFilePath))
            {
                result.Add("未添加壁纸文件!");
            }
            else
            {
                // Size and resolution are checked only for a file that exists, since both read the
                // file itself.
                if (!File.Exists(WallpaperFilePath))
                {
                    result.Add("壁纸文件不存在！");
                }
                else
                {
                    var fileinfo = new FileInfo(WallpaperFilePath);

                    // The limit is 100 MiB, 104,857,600 bytes; a file of exactly that size passes.
                    if (fileinfo.Length > 100 * 1024 * 1024)
                    {
                        result.Add("壁纸文件过大！");
                    }

                    if (!Is1080P(WallpaperFilePath))
                    {
                        result.Add("分辨率低于1080p");
                    }
                }
            }

            if (string.IsNullOrEmpty(WallpaperCategory))
            {
                result.Add("必须选择壁纸类型!");
            }

            if (string.IsNullOrEmpty(WallpaperUploadName))
            {
                result.Add("必须输入壁纸名称!");
            }


            // A null or empty number also fails here, because ValidatePhoneNumber returns false
            // for it.
            if (!ValidatePhoneNumber(PhoneNo))
            {
                result.Add("必须输入正确的手机号");
            }

            return result.ToArray();
        }


        /// <summary>
        /// Accepts exactly 11 digits starting with 1 and then a digit from 3 to 9: "13912345678"
        /// passes, "12345678901" fails on its second digit, and a 10-digit number fails on length.
        /// </summary>
        private bool ValidatePhoneNumber(string phoneNumber)
        {
            if (string.IsNullOrEmpty(phoneNumber))
            {
                return false;
            }

            var regex = new Regex(@"^[1][3-9]\d{9}$");
            return regex.IsMatch(phoneNumber);
        }

        /// <summary>
        /// Compares pixel area rather than each side: 1920x1080 gives 2,073,600 and passes, a
        /// portrait 1080x1920 passes as well, and 1280x720 gives 921,600 and fails.
        /// </summary>
        private bool Is1080P(string filePath)
        {
            var mi = new MediaInfoWrapper(filePath);
            return mi.Height * mi.Width > 1900000;
        }


        #endregion

    }
}
