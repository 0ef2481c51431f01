/*
 * Backs the page that lists the user's own wallpapers under two navigation levels, where the first
 * index picks the collection that GetWallpaperFromLocal reads and the second narrows it to every
 * type, video or picture. Changing either level clears the inherited Wallpapers list and reloads
 * it, and GetNewWallpaper builds each page's query from both indexes. Video and image imports hash
 * the file, write a JPG thumbnail to the temp folder, register both files under a new GUID in
 * DataSourceHelper.LocalDS, save it, then reload the list; deletion reverses this for one GUID.
 * Login details are copied from AccountManager at construction and after each login status change.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using TorlaVex.Account;
using TorlaVex.Common.Args;
using TorlaVex.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Wallpaper.DataSource.Helper;
using Wallpaper.Helper;
using Wallpaper.Helpers;
using Wallpaper.Services;
using Wallpaper.ViewModel;

namespace Wallpaper.ViewModels
{
    public class Preview_MineViewModel : PreviewBase
    {
        /// <summary>
        /// Index into FirstNav; GetNewWallpaper passes it on unchanged, and SelectedFirstNav sets
        /// IsImportable only when it is 1.
        /// </summary>
        private int _SelectedFirstNavIndex;
        /// <summary>
        /// Index into SecondNav: 1 asks only for video wallpapers and 2 only for pictures, while 0
        /// or any other value asks for every type.
        /// </summary>
        private int _SelectedSecondNavIndex;
        private RelayCommand _AddWallpaperCommand;
        private RelayCommand<string> _DeleteWallpaperCommand;
        private RelayCommand _SelectedFirstNavCommand;
        private RelayCommand _SelectedSecondNavCommand;
        /// <summary>
        /// Starts false, so a successful login status at construction fills in the account details.
        /// </summary>
        private bool _IsUserLogin = false;
        private ImageSource _UserHeader;
        private string _UserName;
        private string _UserId;
        /// <summary>
        /// True while an import runs, from before hashing until the files are saved or the import
        /// fails.
        /// </summary>
        private bool _IsUploadingWallpaper = false;
        /// <summary>
        /// Only SelectedFirstNav changes this, so it stays false until a first-level selection is
        /// made.
        /// </summary>
        private bool _IsImportable = false;

        public string[] FirstNav
        {
            get { return _FirstNav; }
            set
            {
                if (Equals(_FirstNav, value))
                    return;
                _FirstNav = value;
                RaisePropertyChanged(nameof(FirstNav));
            }
        }

        public string[] SecondNav
        {
            get { return _SecondNav; }
            set
            {
                if (Equals(_SecondNav, value))
                    return;
                _SecondNav = value;
                RaisePropertyChanged(nameof(SecondNav));
            }
        }

        public int SelectedFirstNavIndex
        {
            get { return _SelectedFirstNavIndex; }
            set
            {
                if (_SelectedFirstNavIndex == value)
                    return;
                _SelectedFirstNavIndex = value;
                RaisePropertyChanged(nameof(SelectedFirstNavIndex));
            }
        }

        public int SelectedSecondNavIndex
        {
            get { return _SelectedSecondNavIndex; }
            set
            {
                if (_SelectedSecondNavIndex == value)
                    return;
                _SelectedSecondNavIndex = value;
                RaisePropertyChanged(nameof(SelectedSecondNavIndex));
            }
        }

        public RelayCommand AddWallpaperCommand
        {
            get => _AddWallpaperCommand;
            set
            {
                if (object.Equals(_AddWallpaperCommand, value))
                    return;
                _AddWallpaperCommand = value;
                RaisePropertyChanged(nameof(AddWallpaperCommand));
            }
        }

        public RelayCommand<string> DeleteWallpaperCommand
        {
            get => _DeleteWallpaperCommand;
            set
            {
                if (object.Equals(_DeleteWallpaperCommand, value))
                    return;
                _DeleteWallpaperCommand = value;
                RaisePropertyChanged(nameof(DeleteWallpaperCommand));
            }
        }

        public RelayCommand SelectedFirstNavCommand
        {
            get => _SelectedFirstNavCommand;
            set
            {
                if (object.Equals(_SelectedFirstNavCommand, value))
                    return;
                _SelectedFirstNavCommand = value;
                RaisePropertyChanged(nameof(SelectedFirstNavCommand));
            }
        }

        public RelayCommand SelectedSecondNavCommand
        {
            get => _SelectedSecondNavCommand;
            set
            {
                if (object.Equals(_SelectedSecondNavCommand, value))
                    return;
                _SelectedSecondNavCommand = value;
                RaisePropertyChanged(nameof(SelectedSecondNavCommand));
            }
        }

        public bool IsUserLogin
        {
            get { return _IsUserLogin; }
            set
            {
                if (_IsUserLogin == value)
                    return;
                _IsUserLogin = value;
                RaisePropertyChanged(nameof(IsUserLogin));
            }
        }

        public ImageSource UserHeader
        {
            get => _UserHeader;
            set
            {
                if (object.Equals(_UserHeader, value))
                    return;
                _UserHeader = value;
                RaisePropertyChanged(nameof(UserHeader));
            }
        }

        public string UserName
        {
            get => _UserName;
            set
            {
                if (string.Equals(_UserName, value))
                    return;
                _UserName = value;
                RaisePropertyChanged(nameof(UserName));
            }
        }

        public string UserId
        {
            get => _UserId;
            set
            {
                if (string.Equals(_UserId, value))
                    return;
                _UserId = value;
                RaisePropertyChanged(nameof(UserId));
            }
        }

        public bool IsUploadingWallpaper
        {
            get { return _IsUploadingWallpaper; }
            set
            {
                if (_IsUploadingWallpaper == value)
                    return;
                _IsUploadingWallpaper = value;
                RaisePropertyChanged(nameof(IsUploadingWallpaper));
            }
        }

        /// <summary>
        /// 可导入标记（隐藏和显示导入按钮）
        /// </summary>
        public bool IsImportable
        {
            get => _IsImportable;
            set
            {
                if (_IsImportable == value)
                    return;
                _IsImportable = value;
                RaisePropertyChanged(nameof(IsImportable));
            }
        }


        /// <summary>
        /// The order matters: index 1, the second entry, is the one that makes imports available.
        /// </summary>
        private string[] _FirstNav = new[]
        {
            "历史壁纸",
            "本地壁纸"
        };

        /// <summary>
        /// Positions match the type filter that GetNewWallpaper builds from SelectedSecondNavIndex.
        /// </summary>
        private string[] _SecondNav = new string[]
        {
            "全部",
            "动态",
            "静态"
        };

        /// <summary>
        /// 设置用户的登录状态
        /// </summary>
        /// <param name="status"></param>
        private void SetUserStatus(LoginStatus status)
        {
            // Acts only on a change of state: a successful login copies the Base64 avatar,
            // nickname and account name when the page is not yet shown as logged in, and NoAccount
            // resets them to placeholders when it is. Any other status, or a repeat of the current
            // one, changes nothing, so a NoAccount status at construction leaves UserName and
            // UserId null.
            if (status == LoginStatus.Successed && IsUserLogin == false)
            {
                UserHeader = ImageSourceHelper.Base64ToImageSource(AccountManager.Instance.CurrentAccount.HeadImage);
                UserName = AccountManager.Instance.CurrentAccount.NickName;
                UserId = AccountManager.Instance.CurrentAccount.UserName;
                IsUserLogin = true;
            }
            else
            {
                if (status == LoginStatus.NoAccount && IsUserLogin == true)
                {
                    UserHeader = null;
                    UserName = "未登录";
                    UserId = "0000000000";
                    IsUserLogin = false;
                }
            }
        }

        /// <summary>
        /// 获取登陆状态变更事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnLoginStatus(object sender, LoginStatusArgs args)
        {
            // The event args are ignored; after waiting one second on a pool thread, the current
            // status is read again and applied through Application.Current.Dispatcher so that
            // SetUserStatus runs on the UI thread.
            Task.Run(async () =>
            {
                await Task.Delay(1000);
                Application.Current.Dispatcher.Invoke(() => { SetUserStatus(AccountManager.Instance.LoginStatus); });
            });
        }

        public void DeleteWallpaper(string guid)
        {
            // Removes anything only when the GUID is both shown and stored; it then drops the
            // shown item, calls DeleteLocal, removes the model and saves LocalDS, in that order. A
            // GUID found in only one of the two places removes nothing.
            var local = DataSourceHelper.LocalDS.WallpaperModels.FirstOrDefault(v => v.GUID == guid);
            //屏幕上用于显示的
            var show = Wallpapers.FirstOrDefault(v => v.GUID == guid);

            if (show != null && local != null)
            {
                Wallpapers.Remove(show);
                DataSourceHelper.DeleteLocal(local.GUID);
                DataSourceHelper.LocalDS.WallpaperModels.Remove(local);
                DataSourceHelper.UpdateLocalDataSource();
            }

            // This runs even when nothing was removed, so a list that is already empty is also
            // marked empty here.
            if (Wallpapers.Count == 0 && IsEmpty == false)
                IsEmpty = true;
        }

        public Preview_MineViewModel(IFrameNavigationService navigationService) : base(navigationService)
        {
            SelectedFirstNavCommand = new RelayCommand(SelectedFirstNav);
            SelectedSecondNavCommand = new RelayCommand(SelectedSecondNav);
            DeleteWallpaperCommand = new RelayCommand<string>(DeleteWallpaper);
            // The current status is applied before subscribing, so the handler only needs to deal
            // with later changes.
            SetUserStatus(AccountManager.Instance.LoginStatus);

            // A weak handler lets the long-lived AccountManager instance raise LoginStatusChanged
            // without keeping this view model alive.
            WeakEventManager<AccountManager, LoginStatusArgs>.AddHandler(AccountManager.Instance, nameof(AccountManager.LoginStatusChanged), OnLoginStatus);
        }

        public void SelectedFirstNav()
        {
            // The list is emptied first because GetNewWallpaper uses Wallpapers.Count as the start
            // of the next page, so the reload begins again at 0.
            Wallpapers.Clear();
            AddItemsToWallpapers();
            if (SelectedFirstNavIndex == 1)
                IsImportable = true;
            else
                IsImportable = false;
        }

        public void SelectedSecondNav()
        {
            Wallpapers.Clear();
            AddItemsToWallpapers();
        }

        public void AddWallpaper(string[] videoFilePaths)
        {

        }

        /// <summary>
        /// 检查壁纸是否已经上传过
        /// </summary>
        public async void CheckWallpaper(string videoFilePath)
        {
            try
            {
                // Runs as async void, so exceptions from hashing, validation or saving are caught
                // here.
                IsUploadingWallpaper = true;
                // The tuple's first item means stop: it is true for a duplicate or an invalid
                // file, with the message to show as the second item, while false with null lets
                // the save go ahead.
                var result = await Task.Run(() =>
                {
                    //获取视频文件的MD5值
                    var md5Str = MD5Helper.CalculateMD5(videoFilePath);
                    //先排除掉重复的视频壁纸
                    WallpaperDescriptionJsonModel repeat = DataSourceHelper.LocalDS?.WallpaperModels.FirstOrDefault(v => v.MD5 == md5Str);
                    if (repeat != null)
                        return new Tuple<bool, string>(true, $"该视频已经上传过了,文件名：{repeat.Name}");

                    //检查完整性
                    if (!MediaInfoHelper.IsValid(videoFilePath))
                        return new Tuple<bool, string>(true, $"视频文件{System.IO.Path.GetFileName(videoFilePath)}不合法，请检查!");

                    return new Tuple<bool, string>(false, null);
                });

                if (result.Item1)
                {
                    IsUploadingWallpaper = false;
                    MessageBox.Show(result.Item2);
                    return;
                }


                // SaveFilePath hashes the file again on its own pool thread before registering it.
                await SaveFilePath(videoFilePath);
                IsUploadingWallpaper = false;

                // Reloads after saving so the new entry can appear; the list is not cleared, so
                // paging continues from the current count.
                AddItemsToWallpapers();
            }
            catch (Exception ex)
            {
                // A failed import ends the busy state and tells the user why.
                IsUploadingWallpaper = false;
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 本地导入静态壁纸
        /// </summary>
        /// <param name="staticFilePath"></param>
        public async void LocalImportStaticWallpaper(string staticFilePath)
        {
            try
            {
                IsUploadingWallpaper = true;
                // Unlike the video import, this goes straight to saving, with no duplicate or
                // validity check first.
                await SaveStaticWallpaperFilePath(staticFilePath);
                IsUploadingWallpaper = false;
                AddItemsToWallpapers();
            }
            catch (Exception ex)
            {
                // A failed import ends the busy state and tells the user why.
                IsUploadingWallpaper = false;
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 把导入的静态壁纸处理后保存
        /// </summary>
        /// <param name="staticFilePath"></param>
        public Task SaveStaticWallpaperFilePath(string staticFilePath)
        {
            // Everything runs on a pool thread, including the changes to LocalDS and the save.
            return Task.Run(() =>
            {
                //获取图片文件的MD5值
                var md5Str = MD5Helper.CalculateMD5(staticFilePath);
                var guid = Guid.NewGuid().ToString();
                // One GUID names both the temp thumbnail, as the temp folder path joined with the
                // GUID plus .jpg, and the model, which ties the files registered below to this
                // entry.
                var filePath = $"{System.IO.Path.Combine(System.IO.Path.GetTempPath(), guid)}.jpg";

                //缩略图
                ImageHelper.ResizeResolution(staticFilePath, filePath, 640, 320);

                //资源描述
                var assetDescription = new WallpaperDescriptionJsonModel
                {
                    MD5 = md5Str,
                    GUID = guid,
                    Type = (int)Wallpaper.Infrastructure.Enum.WallpaperType.Picture,
                    Name = System.IO.Path.GetFileNameWithoutExtension(staticFilePath),
                    UserUpload = 1,
                    Extension = System.IO.Path.GetExtension(staticFilePath)
                };


                // The model is added before its files are registered, and LocalDS is saved last,
                // once both files are in place.
                DataSourceHelper.LocalDS.WallpaperModels.Add(assetDescription);
                //设置jpg为缩略图文件
                DataSourceHelper.SetLocalWallpaper(filePath, guid, Wallpaper.Infrastructure.Enum.ResolutionType.Resolution_Visual);
                //设置静态图文件为静态壁纸
                DataSourceHelper.SetLocalWallpaper(staticFilePath, guid, Wallpaper.Infrastructure.Enum.ResolutionType.Original);
                DataSourceHelper.UpdateLocalDataSource();
            });
        }


        /// <summary>
        /// 把视频文件处理后保存
        /// </summary>
        /// <param name="videoFilePath"></param>
        public Task SaveFilePath(string videoFilePath)
        {
            return Task.Run(() =>
            {
                //获取视频文件的MD5值
                var md5Str = MD5Helper.CalculateMD5(videoFilePath);
                var guid = Guid.NewGuid().ToString();
                // Both temp files share the GUID; only the JPG is registered below, and the PNG
                // frame serves only as the input to the resize.
                var pngFilePath = $"{System.IO.Path.Combine(System.IO.Path.GetTempPath(), guid)}.png";
                var jpgFilePath = $"{System.IO.Path.Combine(System.IO.Path.GetTempPath(), guid)}.jpg";
                //先抽取1s的视频帧，再缩放成缩略图
                VideoHelper.ExtractFrame(videoFilePath, pngFilePath, TimeSpan.FromSeconds(1));
                ImageHelper.ResizeResolution(pngFilePath, jpgFilePath, 640, 320);

                //资源描述
                var assetDescription = new WallpaperDescriptionJsonModel
                {
                    MD5 = md5Str,
                    GUID = guid,
                    Type = (int)Wallpaper.Infrastructure.Enum.WallpaperType.Video,
                    Name = System.IO.Path.GetFileNameWithoutExtension(videoFilePath),
                    UserUpload = 1,
                    Extension = System.IO.Path.GetExtension(videoFilePath)
                };


                DataSourceHelper.LocalDS.WallpaperModels.Add(assetDescription);

                //设置jpg为缩略图文件
                DataSourceHelper.SetLocalWallpaper(jpgFilePath, guid, Wallpaper.Infrastructure.Enum.ResolutionType.Resolution_Visual);
                //设置视频文件为动态壁纸
                DataSourceHelper.SetLocalWallpaper(videoFilePath, guid, Wallpaper.Infrastructure.Enum.ResolutionType.Original);
                DataSourceHelper.UpdateLocalDataSource();
            });
        }

        public void VideoFileToWallpaper(string videoFilePath)
        {

        }



        /// <summary>
        /// 界面导航加载完毕转跳到达的函数
        /// </summary>
        protected override void Navigated()
        {
            // The base navigation logic runs first, then a page is appended to whatever Wallpapers
            // already holds.
            base.Navigated();
            AddItemsToWallpapers();
        }


        protected override Task<Wallpaper.Models.Wallpaper[]> GetNewWallpaper()
        {
            int? type = null;
            if (SelectedSecondNavIndex == 1)
                type = (int)Wallpaper.Infrastructure.Enum.WallpaperType.Video;
            else if (SelectedSecondNavIndex == 2)
                type = (int)Wallpaper.Infrastructure.Enum.WallpaperType.Picture;

            // The range starts at the number of items already shown and spans one batch of
            // oneTimeFreshImageCount: with 20 shown and a batch of 10 it passes 20 and 30, and
            // after Wallpapers is cleared it starts again at 0.
            return Wallpaper.Models.Wallpaper.GetWallpaperFromLocal(SelectedFirstNavIndex, type, Wallpapers.Count(), Wallpapers.Count() + oneTimeFreshImageCount);
        }

        protected override Wallpaper.Models.Wallpaper FindWallpaperById(string GUID)
        {
            // Searches only the items currently shown, so it returns null for a GUID whose page is
            // not loaded yet.
            return Wallpapers.FirstOrDefault(v => v.GUID == GUID);
        }
    }
}
