/*
 * Models one wallpaper entry and moves it between the remote (OSS) catalogue, the local catalogue,
 * files on disk and the desktop or lock screen. Static query methods filter, sort and page the
 * catalogue records held by DataSourceHelper. Each hit is wrapped in a Wallpaper that carries only
 * identity fields (GUID, type, title, MD5, extension), and its image paths stay empty until a
 * Download method fills them. The Set methods first make sure the needed file is on disk, choosing
 * the 2K or 1080P copy from the screen resolution. They then hand the path to the helpers and
 * record the GUID in ConfigHelper. A single static PlayStatus, shared by every instance, tracks
 * whether animated wallpaper is playing, paused by hand or paused automatically.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Aliyun.OSS;
using PropertyChanged;
using Wallpaper.DataSource.Helper;
using Wallpaper.Helpers;
using Wallpaper.Infrastructure.Enum;

namespace Wallpaper.Models
{

    /// <summary>
    /// The weaver attribute generates change notifications for the settable properties, so bindings
    /// see values assigned by the query and download methods.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class Wallpaper : INotifyPropertyChanged
    {
        #region 字段
        /// <summary>
        /// Holds the preview image path once DownloadWallpaperPreview has downloaded or resolved
        /// it; it is empty on every instance the query methods create.
        /// </summary>
        private string _preview;
        private string _detail;
        private string _fully_1080P;
        private string _fully_2K;
        private int _hot;
        private string _title;
        private WallpaperType _type;
        private string _guid;
        private int _category;
        private int _height;
        private int _width;
        private long _bytes;
        private Tag[] _tags;
        private int _userUpload;
        private string _extension;
        private string _md5;
        /// <summary>
        /// Static, so one play state covers all instances; it is written only through PlayStatus,
        /// so PlayStatusChanged fires on each real change.
        /// </summary>
        private static WallpaperPlayStatus playStatus;
        #endregion

        #region 构造方式
        /// <summary>
        /// Private, so instances come only from the static query methods below, which fill them
        /// from catalogue records.
        /// </summary>
        private Wallpaper()
        {

        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        #region 属性
        /// <summary>
        /// 是否为本地主体
        /// </summary>
        public bool IsLocalSaved { get; set; }
        /// <summary>
        /// 预览图地址
        /// </summary>
        public string Preview
        {
            get => _preview;
            set
            {
                _preview = value;
                // Raises the notification for PreviewImageSource rather than Preview, so an image
                // binding reads the picture again once a background download assigns the path.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PreviewImageSource"));
            }
        }

        /// <summary>
        /// DependsOn makes the weaver also raise change for this property when GUID or IsLocalSaved
        /// change, so a new identity makes bindings fetch the image again.
        /// </summary>
        [DependsOn(nameof(GUID), nameof(IsLocalSaved))]
        public ImageSource PreviewImageSource
        {
            get
            {
                // With no path yet, the download is started but not awaited and the bundled
                // placeholder is returned at once. When the download later assigns Preview, the
                // setter's notification makes bindings call this getter again and get the real
                // file.
                if (string.IsNullOrEmpty(Preview))
                {

                    DownloadWallpaperPreview();//尝试下载预览图
                    return new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/占位图.png"));

                }
                else
                {
                    // Preview must be an absolute path or URI. A relative path makes the Uri
                    // constructor throw. The file is read whole and let go, so it can be deleted.
                    var image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.UriSource = new Uri(Preview);
                    image.EndInit();
                    return image;
                }

            }
        }
        /// <summary>
        /// 详情图地址
        /// </summary>
        public string Detail { get => _detail; set => _detail = value; }
        /// <summary>
        /// 1080P图地址
        /// </summary>
        public string Fully_1080P { get => _fully_1080P; set => _fully_1080P = value; }
        /// <summary>
        /// 2K图地址
        /// </summary>
        public string Fully_2K { get => _fully_2K; set => _fully_2K = value; }
        /// <summary>
        /// 热门
        /// </summary>
        public int Hot { get => _hot; set => _hot = value; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get => _title; set => _title = value; }
        /// <summary>
        /// 类型
        /// </summary>
        public WallpaperType Type { get => _type; set => _type = value; }
        /// <summary>
        /// GUID
        /// </summary>
        public string GUID { get => _guid; set => _guid = value; }
        /// <summary>
        /// 类别
        /// </summary>
        public int Category { get => _category; set => _category = value; }
        /// <summary>
        /// 壁纸的高
        /// </summary>
        public int Height { get => _height; set => _height = value; }
        /// <summary>
        /// 壁纸的宽
        /// </summary>
        public int Width { get => _width; set => _width = value; }
        /// <summary>
        /// 壁纸的大小
        /// </summary>
        public long Bytes { get => _bytes; set => _bytes = value; }
        /// <summary>
        /// OSS里的标签属性Meta Tag
        /// </summary>
        public Tag[] Tags { get => _tags; set => _tags = value; }
        /// <summary>
        /// 用户上传的标记
        /// </summary>
        public int UserUpload { get => _userUpload; set => _userUpload = value; }
        /// <summary>
        /// 文件扩展
        /// </summary>
        public string Extension { get => _extension; set => _extension = value; }
        /// <summary>
        /// MD5
        /// </summary>
        public string MD5 { get => _md5; set => _md5 = value; }
        #endregion

        #region 方法
        #region 删除自己
        public void Delete()
        {

        }
        #endregion


        /// <summary>
        /// 设置壁纸为锁屏壁纸 对于动态壁纸不做处理
        /// </summary>
        public async Task SetAsLockScreen()
        {

            #region 如果预览图路径为null或者文件不存在则下载
            // Runs first and is awaited, so the preview file is on disk before the full-size image
            // is fetched; a path whose file was deleted is downloaded again.
            if (string.IsNullOrEmpty(Preview) || !File.Exists(Preview))
            {
                await DownloadWallpaperPreview();
            }
            #endregion

            //检测当前系统壁纸分辨率（如果桌面壁纸是2k及以上的分辨率，则设置预览大图为锁屏屏保，否则为1080P）
            if (ResolutionHelper.GetScreenResolution() > ResolutionType.Resolution_1080P_2K)
            {
                #region 2K图路径为null或者文件不存在则下载
                // This branch is reached when the screen ranks above the 1080P_2K enum value, a
                // test that relies on the enum's declared order. The 2K file is fetched only when
                // its path is empty or its file is gone.
                if (string.IsNullOrEmpty(Fully_2K) || !File.Exists(Fully_2K))
                {
                    await DownloadWallpaperFully_2K();
                }
                #endregion

                // The flag is true only for still pictures, and LockScreenGuid records which
                // wallpaper now sits on the lock screen.
                LockScreenHelper.ChangeWallpaper(Fully_2K, Type == WallpaperType.Picture);//缓存加载预览图进来
                ConfigHelper.Instance.LockScreenGuid = GUID;
            }
            else
            {
                #region 1080P预览图路径为null或者文件不存在则下载
                // Screens at 1080P_2K or below use the 1080P copy, fetched under the same
                // empty-or-missing test.
                if (string.IsNullOrEmpty(Fully_1080P) || !File.Exists(Fully_1080P))
                {
                    await DownloadWallpaperFully_1080P();
                }
                #endregion

                LockScreenHelper.ChangeWallpaper(Fully_1080P, Type == WallpaperType.Picture);//缓存加载预览图进来
                ConfigHelper.Instance.LockScreenGuid = GUID;
            }
        }
        /// <summary>
        /// 设置壁纸为二楼壁纸
        /// </summary>
        public async Task SetAsWallpaper()
        {
            #region 如果预览图路径为null或者文件不存在则下载
            // Same preview step as SetAsLockScreen, awaited before any full-size download.
            if (string.IsNullOrEmpty(Preview) || !File.Exists(Preview))
            {
                await DownloadWallpaperPreview();
            }
            #endregion

            //检测当前系统壁纸分辨率（如果桌面壁纸是2k及以上的分辨率，则设置2K图，否则为1080P）
            if (ResolutionHelper.GetScreenResolution() > ResolutionType.Resolution_1080P_2K)
            {
                #region 2K图路径为null或者文件不存在则下载
                // Same resolution choice as SetAsLockScreen: above 1080P_2K the 2K file is
                // applied.
                if (string.IsNullOrEmpty(Fully_2K) || !File.Exists(Fully_2K))
                {
                    await DownloadWallpaperFully_2K();
                }
                #endregion

                // Still pictures go through the system wallpaper call and every other type through
                // the animation path.
                if (Type == WallpaperType.Picture)//如果是静态壁纸
                {
                    WallpaperHelper.SetAsWalpaper(Fully_2K);
                }
                else//如果是动态壁纸
                {
                    WallpaperHelper.SetAsAnimation(Fully_2K);
                }
                // The GUID of every wallpaper set is recorded, so the last one comes back at start.
                ConfigHelper.Instance.WallpaperGuid = GUID;
            }
            else
            {
                #region 1080P预览图路径为null或者文件不存在则下载
                if (string.IsNullOrEmpty(Fully_1080P) || !File.Exists(Fully_1080P))
                {
                    await DownloadWallpaperFully_1080P();
                }
                #endregion

                if (Type == WallpaperType.Picture)//如果是静态壁纸
                {
                    WallpaperHelper.SetAsWalpaper(Fully_1080P);
                }
                else//如果是动态壁纸
                {
                    WallpaperHelper.SetAsAnimation(Fully_1080P);
                }
                ConfigHelper.Instance.WallpaperGuid = GUID;
            }

            // After a new wallpaper is applied, playback is resumed as a manual resume, which sets
            // Playing from any state except ManulPause. A pause the user made therefore survives a
            // change of wallpaper.
            if (PlayStatus != WallpaperPlayStatus.ManulPause)
            {
                ResumeWallpaper(true);
            }
        }

        /// <summary>
        /// 设置预览图为本地壁纸
        /// </summary>
        public void SetWallpaperAsLocal()
        {
            //1.查找本地数据源里是否有当前的GUID，有的话就不处理了
            bool isLocalExists = DataSourceHelper.LocalDS.WallpaperModels.Any(v => { return v.GUID == GUID; });
            // A GUID already in the local catalogue returns at once, so a second call adds no
            // duplicate record or files.
            if (isLocalExists) return;

            // The description comes from the remote catalogue; if the GUID is not there, nothing
            // at all is saved, not even the preview.
            WallpaperDescriptionJsonModel jsonModel = DataSourceHelper
                .OssDS
                .WallpaperModels
                .FirstOrDefault(v => { return v.GUID == GUID; });

            if (jsonModel != null)
            {
                //2.将描述信息、预览图与高清图保存到本地数据源
                WallpaperDescriptionJsonModel clone = (WallpaperDescriptionJsonModel)jsonModel.Clone();
                // The record is added before the files are stored and the catalogue is saved.
                DataSourceHelper.LocalDS.WallpaperModels.Add(clone);//成功添加后，会引起事件，这里没做改变，没监听没关系

                DataSourceHelper.SetLocalWallpaper(Preview, GUID, ResolutionType.Resolution_Visual);

                // Only one full-size image is stored: the 1080P path when it is set, else the 2K
                // path, else none. For example, with both paths set, only the 1080P file is saved
                // under Resolution_1080P_2K.
                if (!string.IsNullOrEmpty(Fully_1080P))
                {
                    DataSourceHelper.SetLocalWallpaper(Fully_1080P, GUID, ResolutionType.Resolution_1080P_2K);
                }
                else if (!string.IsNullOrEmpty(Fully_2K))
                {
                    DataSourceHelper.SetLocalWallpaper(Fully_2K, GUID, ResolutionType.Resolution_2K_4K);
                }

                // Persists the local catalogue only after the record and its files are in place.
                DataSourceHelper.UpdateLocalDataSource();//更新数据源

            }
        }

        /// <summary>
        /// 是否用当前客户端的权限使用该壁纸
        /// </summary>
        /// <returns></returns>
        public bool HasPermisson()
        {
            // Uploads by users (any nonzero UserUpload) are always allowed. Other uploads of type
            // Video need a logged-in VIP account, while any other type is allowed and closes the
            // VIP tip.
            if (UserUpload == 0)//如果该壁纸不是用户上传的（是管理员上传的，有会员权限）
            {
                if (Type == WallpaperType.Video)//如果是动态壁纸
                {
                    // IsLogin is tested first and the OR short-circuits, so CurrentAccount is read
                    // only when a login exists.
                    if (!TorlaVex.Account.AccountManager.Instance.IsLogin || !TorlaVex.Account.AccountManager.Instance.CurrentAccount.IsVip)//没登录，没开通
                    {
                        return false;
                    }
                }
                else
                {
                    TipHelper.CloseVipWallpaperTips();
                }

            }
            return true;
        }

        /// <summary>
        /// Static and tied to no instance: it clears both the animation window and the white screen
        /// through the helper.
        /// </summary>
        public static void CleanDesktopWallpaper()
        {
            WallpaperHelper.CleanAnimationWindow();
            WallpaperHelper.CleanWhiteScreen();
        }

        #endregion    


        /// <summary>
        /// 播放状态
        /// </summary>
        public static WallpaperPlayStatus PlayStatus
        {
            get { return playStatus; }
            set
            {
                // Assigning the current value does nothing, so PlayStatusChanged is raised only on
                // an actual change.
                if (playStatus != value)
                {
                    playStatus = value;
                    PlayStatusChanged?.Invoke();
                }
            }
        }
        /// <summary>
        /// 播放状态更改
        /// </summary>
        public static event Action PlayStatusChanged;



        /// <summary>
        /// A manual resume always plays. An automatic resume plays only from AutoPause, so a manual
        /// pause or a state that is already playing is left as it is.
        /// </summary>
        public static void ResumeWallpaper(bool isManual)
        {
            if (isManual)
            {

                WallpaperHelper.SetWallpaperPlay();
                PlayStatus = WallpaperPlayStatus.Playing;

            }
            else
            {

                if (PlayStatus == WallpaperPlayStatus.AutoPause)
                {
                    WallpaperHelper.SetWallpaperPlay();
                    PlayStatus = WallpaperPlayStatus.Playing;
                }

            }
        }

        /// <summary>
        /// The pause call always reaches the helper; only the recorded state depends on isManual.
        /// </summary>
        public static void PauseWallpaper(bool isManual)
        {

            WallpaperHelper.SetWallpaperPause();

            if (isManual)
            {
                PlayStatus = WallpaperPlayStatus.ManulPause;
            }
            else
            {
                // An automatic pause never overwrites ManulPause. Because an automatic resume only
                // leaves AutoPause, it cannot undo a pause the user made.
                if (PlayStatus != WallpaperPlayStatus.ManulPause)
                {
                    PlayStatus = WallpaperPlayStatus.AutoPause;
                }
            }
        }

        #region 获取壁纸相关
        /// <summary>
        /// 从远程源获取收藏夹的壁纸列表
        /// </summary>
        /// <param name="type"></param>
        /// <param name="category"></param>
        /// <param name="limitStart"></param>
        /// <param name="limitEnd"></param>
        /// <returns></returns>
        public static Task<Wallpaper[]> GetPreviewWallpaperFromInternet(WallpaperType type, int category, int limitStart, int limitEnd)
        {

            // Runs the catalogue query on the thread pool, so the caller gets a Task it can await.
            return Task.Run(() =>
            {

                // Paging is by index range after sorting by heat. For example, limitStart=20 and
                // limitEnd=40 skip the 20 hottest matches and take the next 20. If limitEnd is not
                // above limitStart, Take gets zero or less and the array is empty.
                var wallpapers = DataSourceHelper.OssDS.WallpaperModels
                    .Where(v => v.Type == (int)type && v.Category == category)//按类型和类别过滤
                    .OrderByDescending(v => v.Hot)//按热度排序
                    .Skip(limitStart)//去掉前几个
                    .Take(limitEnd - limitStart);//取余下的几个


                List<Wallpaper> wallpaperList = new List<Wallpaper>();
                foreach (var item in wallpapers)
                {
                    // Only identity fields are copied, and Type is the requested type. Image
                    // paths, sizes and Hot stay unset and IsLocalSaved stays false, so later
                    // downloads go to the remote source.
                    Wallpaper wallpaper = new Wallpaper()
                    {

                        Title = item.Name,
                        Type = type,
                        Category = item.Category,
                        GUID = item.GUID,
                        MD5 = item.MD5,
                        Extension = item.Extension

                    };
                    wallpaperList.Add(wallpaper);
                }

                return wallpaperList.ToArray();
            });

        }
        /// <summary>
        /// 从远程源获取收藏夹的所有壁纸列表
        /// </summary>
        /// <param name="type"></param>
        /// <param name="limitStart"></param>
        /// <param name="limitEnd"></param>
        /// <returns></returns>
        public static Task<Wallpaper[]> GetPreviewWallpaperFromInternet(WallpaperType type, int limitStart, int limitEnd)
        {
            // Same query as the overload above, without the category filter, so matches span every
            // category of the type.
            return Task.Run(() =>
            {
                var wallpapers = DataSourceHelper.OssDS.WallpaperModels
                    .Where(v => v.Type == (int)type)//按类型过滤
                    .OrderByDescending(v => v.Hot)//按热度排序
                    .Skip(limitStart)//去掉前几个
                    .Take(limitEnd - limitStart);//取余下的几个


                List<Wallpaper> wallpaperList = new List<Wallpaper>();
                foreach (var item in wallpapers)
                {
                    Wallpaper wallpaper = new Wallpaper()
                    {

                        Title = item.Name,
                        Type = type,
                        Category = item.Category,
                        GUID = item.GUID,
                        MD5 = item.MD5,
                        Extension = item.Extension

                    };
                    wallpaperList.Add(wallpaper);
                }

                return wallpaperList.ToArray();
            });

        }

        /// <summary>
        /// 从远程源按关键词搜索壁纸列表（名称或标签包含关键词）
        /// </summary>
        public static Task<Wallpaper[]> GetPreviewWallpaperFromInternet(string keyword, int limitStart, int limitEnd)
        {
            return Task.Run(() =>
            {
                // A null keyword becomes empty, and every string contains the empty string, so a
                // null or empty keyword matches every wallpaper.
                keyword = keyword ?? string.Empty;
                // A record matches when its name, or any entry of Tags or WallpaperTags, contains
                // the keyword. String.Contains here is ordinal and case-sensitive. Null names or
                // tag arrays count as empty, and null tags are skipped.
                var wallpapers = DataSourceHelper.OssDS.WallpaperModels
                    .Where(v => (v.Name ?? string.Empty).Contains(keyword)
                        || (v.Tags ?? new string[0]).Concat(v.WallpaperTags ?? new string[0]).Any(t => t != null && t.Contains(keyword)))//按名称或标签过滤
                    .OrderByDescending(v => v.Hot)//按热度排序
                    .Skip(limitStart)//去掉前几个
                    .Take(limitEnd - limitStart);//取余下的几个

                List<Wallpaper> wallpaperList = new List<Wallpaper>();
                foreach (var item in wallpapers)
                {
                    // Type is taken from each record rather than from a parameter, since one
                    // search can return mixed types.
                    Wallpaper wallpaper = new Wallpaper()
                    {

                        Title = item.Name,
                        Type = (WallpaperType)item.Type,
                        Category = item.Category,
                        GUID = item.GUID,
                        MD5 = item.MD5,
                        Extension = item.Extension

                    };
                    wallpaperList.Add(wallpaper);
                }

                return wallpaperList.ToArray();
            });
        }

        public static Task<Wallpaper[]> GetPreviewWallpaperFromInternetByCreateTime(WallpaperType type, int limitStart, int limitEnd)
        {
            return Task.Run(() =>
            {
                // Sorts newest first by CreateTime; paging works as in the heat-ordered overloads.
                var wallpapers = DataSourceHelper.OssDS.WallpaperModels
                    .Where(v => v.Type == (int)type)//按类型过滤
                    .OrderByDescending(v => v.CreateTime)//按最新排序
                    .Skip(limitStart)//去掉前几个
                    .Take(limitEnd - limitStart);//取余下的几个


                List<Wallpaper> wallpaperList = new List<Wallpaper>();
                foreach (var item in wallpapers)
                {
                    Wallpaper wallpaper = new Wallpaper()
                    {

                        Title = item.Name,
                        Type = type,
                        Category = item.Category,
                        GUID = item.GUID,
                        MD5 = item.MD5,
                        Extension = item.Extension

                    };
                    wallpaperList.Add(wallpaper);
                }

                return wallpaperList.ToArray();
            });

        }

        /// <summary>
        /// 从远程源随机获取指定数量的壁纸列表
        /// </summary>
        /// <param name="type"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static Task<Wallpaper[]> GetRandomPreviewWallpaperFormInternet(WallpaperType type, int count)
        {
            return Task.Run(() =>
            {
                //随机词（用于获取随机壁纸）
                Random random = new Random();

                // The type filter is made into a list so items can be picked by index.
                var wallpapers = DataSourceHelper.OssDS.WallpaperModels.Where(v => v.Type == (int)type).ToList();

                List<Wallpaper> wallpaperList = new List<Wallpaper>();
                for (int i = 0; i < count && wallpapers.Count > 0; i++)
                {
                    // Picks are drawn with replacement, so the same wallpaper can appear more than
                    // once. If no wallpaper has this type, or the count is 0 or less, the array
                    // is empty.
                    var item = wallpapers[random.Next(wallpapers.Count)];

                    Wallpaper wallpaper = new Wallpaper()
                    {

                        Title = item.Name,
                        Type = type,
                        Category = item.Category,
                        GUID = item.GUID,
                        MD5 = item.MD5,
                        Extension = item.Extension

                    };
                    wallpaperList.Add(wallpaper);
                }

                return wallpaperList.ToArray();
            });


        }

        /// <summary>
        /// 从本地源获取壁纸列表
        /// </summary>
        /// <param name="userUpload"></param>
        /// <param name="type"></param>
        /// <param name="limitStart"></param>
        /// <param name="limitEnd"></param>
        /// <returns></returns>
        public static Task<Wallpaper[]> GetWallpaperFromLocal(int userUpload, int? type, int limitStart, int limitEnd)
        {
            return Task.Run(() =>
            {
                // The local catalogue is filtered by an exact UserUpload match. No sort is
                // applied, so pages follow the catalogue's stored order.
                var wallpapers = DataSourceHelper
                    .LocalDS
                    .WallpaperModels
                    .Where(v => v.UserUpload == userUpload);

                // A null type keeps every type; otherwise the lifted int? comparison keeps only
                // records of that type.
                if (type != null)
                {
                    wallpapers = wallpapers.Where(v => v.Type == type);
                }

                // Same index paging as the remote queries, applied after both filters.
                wallpapers = wallpapers.Skip(limitStart).Take(limitEnd - limitStart);

                List<Wallpaper> wallpaperList = new List<Wallpaper>();
                foreach (var item in wallpapers)
                {
                    // IsLocalSaved is true, so the Download methods resolve saved files through
                    // GetLocalWallpaper instead of fetching them. Category and Hot are not copied
                    // here.
                    Wallpaper wallpaper = new Wallpaper()
                    {
                        Title = item.Name,
                        Type = (WallpaperType)item.Type,
                        IsLocalSaved = true,
                        UserUpload = userUpload,
                        GUID = item.GUID,
                        MD5 = item.MD5,
                        Extension = item.Extension
                    };
                    wallpaperList.Add(wallpaper);
                }

                return wallpaperList.ToArray();
            });
        }

        /// <summary>
        /// Searches the local catalogue first and then the remote one, so a wallpaper saved locally
        /// comes back marked IsLocalSaved. The result is null when neither catalogue holds the
        /// GUID.
        /// </summary>
        public static Task<Wallpaper> GetWallpaperByGUID(string guid)
        {
            return Task.Run(() =>
            {
                var wallpaper = DataSourceHelper
                    .LocalDS
                    .WallpaperModels
                    .FirstOrDefault(v => { return v.GUID == guid; });

                if (wallpaper != null)
                {
                    Wallpaper wallpaperModel = new Wallpaper()
                    {
                        Title = wallpaper.Name,
                        Type = (WallpaperType)wallpaper.Type,
                        IsLocalSaved = true,
                        GUID = wallpaper.GUID,
                        MD5 = wallpaper.MD5,
                        Extension = wallpaper.Extension
                    };
                    return wallpaperModel;
                }

                wallpaper = DataSourceHelper
                    .OssDS
                    .WallpaperModels
                    .FirstOrDefault(v => { return v.GUID == guid; });

                if (wallpaper != null)
                {
                    Wallpaper wallpaperModel = new Wallpaper()
                    {
                        Title = wallpaper.Name,
                        Type = (WallpaperType)wallpaper.Type,
                        GUID = wallpaper.GUID,
                        MD5 = wallpaper.MD5,
                        Extension = wallpaper.Extension
                    };
                    return wallpaperModel;
                }

                return null;
            });
        }

        /// <summary>
        /// Fills Width, Height and Bytes from the data source only while one of them is 0 and the
        /// full-size file for this screen is not on disk. When that file exists, none of the three
        /// is set.
        /// </summary>
        public async Task GetWallpaperSize()
        {
            if (Height == 0 || Width == 0 || Bytes == 0)
            {
                if (ResolutionHelper.GetScreenResolution() > ResolutionType.Resolution_1080P_2K)
                {
                    if (string.IsNullOrEmpty(Fully_2K) || !File.Exists(Fully_2K))
                    {
                        // The lookup runs on the thread pool. The first argument is true when the
                        // wallpaper is not saved locally, and the tuple is read as width, height
                        // and byte count.
                        var data = await Task.Run(() =>
                        {
                            return DataSourceHelper.GetWallpaperSize(!IsLocalSaved, GUID, ResolutionType.Resolution_2K_4K);
                        });
                        Width = data.Item1;
                        Height = data.Item2;
                        Bytes = data.Item3;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(Fully_1080P) || !File.Exists(Fully_1080P))
                    {
                        var data = await Task.Run(() =>
                        {
                            return DataSourceHelper.GetWallpaperSize(!IsLocalSaved, GUID, ResolutionType.Resolution_1080P_2K);
                        });
                        Width = data.Item1;
                        Height = data.Item2;
                        Bytes = data.Item3;
                    }
                }
            }

        }
        /// <summary>
        /// 从远程源或本地下载壁纸的1080P图
        /// </summary>
        public Task DownloadWallpaperFully_1080P()
        {
            // Remote wallpapers go through DownloadWallpaper and local ones through
            // GetLocalWallpaper; either way, the path the helper returns becomes Fully_1080P.
            return Task.Run(() =>
            {
                if (!IsLocalSaved)
                {
                    Fully_1080P = DataSourceHelper.DownloadWallpaper(GUID, ResolutionType.Resolution_1080P_2K);
                }
                else
                {
                    Fully_1080P = DataSourceHelper.GetLocalWallpaper(GUID, ResolutionType.Resolution_1080P_2K);
                }
            });


        }
        /// <summary>
        /// 从远程源或本地下载壁纸的2K图
        /// </summary>
        public Task DownloadWallpaperFully_2K()
        {
            // Same local-or-remote choice as DownloadWallpaperFully_1080P, using the 2K_4K
            // resolution for Fully_2K.
            return Task.Run(() =>
            {
                if (!IsLocalSaved)
                {
                    Fully_2K = DataSourceHelper.DownloadWallpaper(GUID, ResolutionType.Resolution_2K_4K);
                }
                else
                {
                    Fully_2K = DataSourceHelper.GetLocalWallpaper(GUID, ResolutionType.Resolution_2K_4K);
                }
            });


        }
        /// <summary>
        /// 从远程源下载壁纸的描述图
        /// </summary>
        public Task DownloadWallpaperDetail()
        {
            // Fills Detail with the description-resolution image, chosen from local or remote in
            // the same way.
            return Task.Run(() =>
            {
                if (!IsLocalSaved)
                {
                    Detail = DataSourceHelper.DownloadWallpaper(GUID, ResolutionType.Resolution_Description);
                }
                else
                {
                    Detail = DataSourceHelper.GetLocalWallpaper(GUID, ResolutionType.Resolution_Description);
                }
            });


        }
        /// <summary>
        /// 从远程源下载壁纸的预览图
        /// </summary>
        public Task DownloadWallpaperPreview()
        {
            // Preview is assigned on a pool thread, and its setter's notification is what replaces
            // the placeholder shown by PreviewImageSource.
            return Task.Run(() =>
            {
                if (!IsLocalSaved)
                {
                    Preview = DataSourceHelper.DownloadWallpaper(GUID, ResolutionType.Resolution_Visual);
                }
                else
                {
                    Preview = DataSourceHelper.GetLocalWallpaper(GUID, ResolutionType.Resolution_Visual);
                }
            });


        }
        #endregion
    }
}
