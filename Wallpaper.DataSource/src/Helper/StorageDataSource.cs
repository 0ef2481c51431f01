/*
 * Fetches the catalogue, the content lists and the wallpaper and clock files from one base
 * address, and keeps them in local cache folders. Init fills the public lists, and the download
 * methods look up a GUID, build a file name from GUID, resolution number and extension, and call
 * Fetch. Fetch writes into a .part file and renames it only after the whole body has arrived.
 * ReadText and Fetch turn network, IO and address errors into null or false, so an unreachable
 * storage yields cached, empty or null data rather than exceptions. The three subclasses differ
 * only in their configured address and, for the abroad one, the index file name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Wallpaper.DataSource.Model;
using Wallpaper.Infrastructure.Enum;
using Wallpaper.Tool;

namespace Wallpaper.DataSource.Helper
{
    /// <summary>
    /// The one implementation behind the three data sources, which differ only in the object storage
    /// they read (a base address, http(s):// or file://). Storage layout: DataBase_Version.txt and the
    /// index, WallpaperClockVersion.txt and WallpaperClock.json, Clock.json, SearchWord.json,
    /// BubbleText.json, Icon/Theme/Taskbar/FileExplorer/StartMenu/Cursor.json, Version.json, Price.json,
    /// ABGroup.json, wallpaper/{guid}_{(int)resolution}{ext}, beautification/{file}, clock/{guid}.zip and
    /// clock/{guid}_{fileType}.jpg. Files land in WallpaperCacheHelper's folders.
    /// </summary>
    public abstract class StorageDataSource : IDataSource
    {
        readonly string _baseUrl;

        protected StorageDataSource(string baseUrl)
        {
            _baseUrl = (baseUrl ?? string.Empty).TrimEnd('/') + "/";
        }

        /// <summary>
        /// 壁纸目录文件名
        /// </summary>
        protected virtual string IndexFileName => "DataBase.json";

        /// <summary>
        /// Starts as an empty, completed index so callers can enumerate it before Init has run.
        /// </summary>
        public OssDataIndexModel OssDS { get; set; } = Complete(new OssDataIndexModel());
        public LocalDataIndexModel LocalDS { get; set; } = new LocalDataIndexModel { WallpaperModels = new List<WallpaperDescriptionJsonModel>() };
        /// <summary>
        /// Set by Init to the number of catalogue entries new since the previous run.
        /// </summary>
        public int NewPaperCount { get; set; }
        public List<WallpaperClockModel> WallpaperClockModels { get; set; } = new List<WallpaperClockModel>();
        public List<ClockModel> DesktopClockModels { get; set; } = new List<ClockModel>();
        public List<PlatformSearchKeyModel> SearchWordModels { get; set; } = new List<PlatformSearchKeyModel>();
        /// <summary>
        /// This and the arrays below stay null until Init, and remain null when the storage has no
        /// such file.
        /// </summary>
        public BubbleTextJsonModel BubbleText { get; set; }
        public IconJsonModel[] iconModels { get; set; }
        public ThemeJsonModel[] themeModels { get; set; }
        public TaskbarJsonModel[] taskbarJsonModels { get; set; }
        public FileExplorerJsonModel[] fileExplorerJsonModels { get; set; }
        public StartMenuJsonModel[] startMenuJsonModels { get; set; }
        public CursorJsonModel[] Cursor { get; set; }

        /// <summary>
        /// Loads the catalogue (kept locally and fetched again only when its version changes), the local
        /// library and the other lists. An unreachable storage leaves the cached or empty data.
        /// </summary>
        public Task Init()
        {
            return Task.Run(() =>
            {
                // The cache folders must exist before any path below is read or written.
                WallpaperCacheHelper.Init().Wait();
                // The catalogue as it was before this sync, kept to count new wallpapers.
                var known = JsonFileHelper.Read<OssDataIndexModel>(WallpaperCacheHelper.DatabasePath);
                // After a fresh download the new file is read; otherwise the previous copy stands,
                // and with neither an empty index is used.
                var index = Complete((Sync(IndexFileName, "DataBase_Version.txt", WallpaperCacheHelper.DatabasePath, WallpaperCacheHelper.DatabaseVersionPath)
                    ? JsonFileHelper.Read<OssDataIndexModel>(WallpaperCacheHelper.DatabasePath) : known) ?? new OssDataIndexModel());
                // Counts entries whose GUID was absent before: old A, B and new A, B, C, D gives
                // 2. With no earlier catalogue, as on a first run, the count is 0.
                NewPaperCount = known?.WallpaperModels == null ? 0 : index.WallpaperModels.Count(w => known.WallpaperModels.All(k => k.GUID != w.GUID));
                OssDS = index;

                // A missing library file gives an empty library rather than null.
                var local = JsonFileHelper.Read<LocalDataIndexModel>(WallpaperCacheHelper.LocalDataSourceFilePath) ?? new LocalDataIndexModel();
                local.WallpaperModels = local.WallpaperModels ?? new List<WallpaperDescriptionJsonModel>();
                LocalDS = local;

                // The result is not needed: the read below takes whatever copy is on disk.
                Sync("WallpaperClock.json", "WallpaperClockVersion.txt", WallpaperCacheHelper.WallpaperClockPath, WallpaperCacheHelper.WallpaperClockVersionPath);
                WallpaperClockModels = JsonFileHelper.Read<List<WallpaperClockModel>>(WallpaperCacheHelper.WallpaperClockPath) ?? new List<WallpaperClockModel>();
                // These lists have no local copy and are read from storage on each Init, so
                // offline they end up empty or null.
                DesktopClockModels = Read<List<ClockModel>>("Clock.json") ?? new List<ClockModel>();
                SearchWordModels = Read<List<PlatformSearchKeyModel>>("SearchWord.json") ?? new List<PlatformSearchKeyModel>();
                BubbleText = Read<BubbleTextJsonModel>("BubbleText.json");
                iconModels = Read<IconJsonModel[]>("Icon.json");
                themeModels = Read<ThemeJsonModel[]>("Theme.json");
                taskbarJsonModels = Read<TaskbarJsonModel[]>("Taskbar.json");
                fileExplorerJsonModels = Read<FileExplorerJsonModel[]>("FileExplorer.json");
                startMenuJsonModels = Read<StartMenuJsonModel[]>("StartMenu.json");
                Cursor = Read<CursorJsonModel[]>("Cursor.json");
            });
        }

        public Task<string> DownloadBeautificationFile(BeautificationType type, BeautificationFileType fileType, string guid, string destinationFilePath)
        {
            // The key is beautification/ plus the destination's file name, e.g. C:\cache\a1.zip
            // fetches beautification/a1.zip; the task yields that path, or null on failure.
            return Task.Run(() => Fetch("beautification/" + Path.GetFileName(destinationFilePath), destinationFilePath, null) ? destinationFilePath : null);
        }

        public void DeleteLocal(string guid)
        {
            // Deletes the GUID's files of every resolution from all three library folders; LocalDS
            // is not changed.
            foreach (var file in LocalFiles(guid + "_*"))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Copies the file into the local library folder of the entry's type (the entry is in LocalDS).
        /// </summary>
        public void SetLocalWallpaper(string filePath, string fileGuid, ResolutionType resolutionType)
        {
            // An entry not found in LocalDS counts as type 0, the static folder.
            var type = LocalDS.WallpaperModels.FirstOrDefault(v => v.GUID == fileGuid)?.Type ?? 0;
            var folder = ByType(type, WallpaperCacheHelper.LocalPath_0, WallpaperCacheHelper.LocalPath_1, WallpaperCacheHelper.LocalPath_2);
            // Overwrites any earlier file for the same GUID and resolution.
            File.Copy(filePath, Path.Combine(folder, FileName(fileGuid, resolutionType, Path.GetExtension(filePath))), true);
        }

        public void UpdateLocalDataSource()
        {
            // Changes to LocalDS are kept across restarts only once this has written them out.
            JsonFileHelper.Write(WallpaperCacheHelper.LocalDataSourceFilePath, LocalDS);
        }

        public async Task<(int pixelWidth, int pixelHeight, long length)> GetWallpaperSize(bool isOssSource, string fileGuid, ResolutionType resolutionType)
        {
            var path = isOssSource
                ? await DownloadWallpaperAsync(fileGuid, resolutionType, null).ConfigureAwait(false)
                : await GetLocalWallpaperAsync(fileGuid, resolutionType, null).ConfigureAwait(false);
            // A wallpaper that cannot be found or fetched reports zero size.
            if (path == null) return (0, 0, 0);
            using (var stream = File.OpenRead(path))
            {
                try
                {
                    // A file that GDI+ cannot open as an image throws ArgumentException, caught
                    // below.
                    using (var image = Image.FromStream(stream, false, false))
                    {
                        return (image.Width, image.Height, stream.Length);
                    }
                }
                catch (ArgumentException)
                {
                    // Not an image (a video): only its length is known.
                    return (0, 0, stream.Length);
                }
            }
        }

        /// <summary>
        /// The cached file of the catalogue entry in that resolution, downloaded first when missing.
        /// </summary>
        public Task<string> DownloadWallpaperAsync(string fileGuid, ResolutionType resolutionType, Action<double> progressAction)
        {
            return Task.Run(() =>
            {
                var entry = OssDS.WallpaperModels.FirstOrDefault(v => v.GUID == fileGuid);
                if (entry == null) return null;
                // Visual and description renditions are fetched as .jpg; every other resolution
                // keeps the entry's own extension.
                var extension = resolutionType == ResolutionType.Resolution_Visual || resolutionType == ResolutionType.Resolution_Description ? ".jpg" : entry.Extension;
                var name = FileName(fileGuid, resolutionType, extension);
                var folder = ByType(entry.Type, WallpaperCacheHelper.CachePath_0, WallpaperCacheHelper.CachePath_1, WallpaperCacheHelper.CachePath_2);
                var path = Path.Combine(folder, name);
                // A cached file is returned without being fetched again, and 100 is reported in
                // either case.
                if (File.Exists(path) || Fetch("wallpaper/" + name, path, progressAction))
                {
                    progressAction?.Invoke(100);
                    return path;
                }
                return null;
            });
        }

        /// <summary>
        /// The local library's file in that resolution; a full-size request takes any full-size file
        /// saved. Otherwise the file is downloaded.
        /// </summary>
        public Task<string> GetLocalWallpaperAsync(string fileGuid, ResolutionType resolutionType, Action<double> progressAction)
        {
            // A full-size request tries the asked size first, then all full sizes in order: asking
            // 2K_4K tries 2K_4K, 1080P_2K, 2K_4K, Original.
            var fullSizes = new[] { ResolutionType.Resolution_1080P_2K, ResolutionType.Resolution_2K_4K, ResolutionType.Original };
            var wanted = fullSizes.Contains(resolutionType) ? new[] { resolutionType }.Concat(fullSizes) : new[] { resolutionType };
            // The ".*" pattern accepts a file of any extension for that GUID and resolution.
            var local = wanted.SelectMany(r => LocalFiles(FileName(fileGuid, r, ".*"))).FirstOrDefault();
            // The download fallback gives null unless the GUID is also in the catalogue.
            return local != null ? Task.FromResult(local) : DownloadWallpaperAsync(fileGuid, resolutionType, progressAction);
        }

        public Task<bool> DownloadClockResource(string guid)
        {
            return Task.Run(() => Fetch($"clock/{guid}.zip", Path.Combine(WallpaperCacheHelper.ClockResourceFolderPath, guid + ".zip"), null));
        }

        public Task<string> DownloadClockPreviewdetail(BeautificationFileType fileType, string fileGuid)
        {
            var name = $"{fileGuid}_{fileType}.jpg";
            var path = Path.Combine(WallpaperCacheHelper.ClockResourceImgFolderPath, name);
            // A preview already on disk is returned without fetching.
            return Task.Run(() => File.Exists(path) || Fetch("clock/" + name, path, null) ? path : null);
        }

        /// <summary>
        /// The JSON object stored under the key, or default when the storage has none.
        /// </summary>
        public T Read<T>(string key)
        {
            var text = ReadText(key);
            // A missing key gives default, null for reference types; text that is not valid JSON
            // makes JsonConvert throw.
            return text == null ? default(T) : JsonConvert.DeserializeObject<T>(text);
        }

        /// <summary>
        /// Stores a local file under the key.
        /// </summary>
        public void Upload(string key, string localFilePath)
        {
            var target = new Uri(_baseUrl + key);
            if (target.IsFile)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(target.LocalPath));
                File.Copy(localFilePath, target.LocalPath, true);
                return;
            }
            using (var client = new WebClient())
            {
                client.UploadFile(target, "PUT", localFilePath);
            }
        }

        /// <summary>
        /// Gives the index's missing lists empty ones: callers enumerate them.
        /// </summary>
        static OssDataIndexModel Complete(OssDataIndexModel index)
        {
            // Fills the given object in place and returns it.
            index.WallpaperModels = index.WallpaperModels ?? new List<WallpaperDescriptionJsonModel>();
            index.Categorys_0 = index.Categorys_0 ?? new List<string>();
            index.Categorys_1 = index.Categorys_1 ?? new List<string>();
            index.Categorys_2 = index.Categorys_2 ?? new List<string>();
            index.Tags = index.Tags ?? new List<string>();
            return index;
        }

        /// <summary>
        /// The folder for a wallpaper type: 0 static, 1 dynamic, 2 web.
        /// </summary>
        static string ByType(int type, string staticFolder, string dynamicFolder, string webFolder)
        {
            // Any type other than Video or Web, unknown values included, goes to the static
            // folder.
            return type == (int)WallpaperType.Video ? dynamicFolder : type == (int)WallpaperType.Web ? webFolder : staticFolder;
        }

        static string FileName(string guid, ResolutionType resolutionType, string extension)
        {
            // A GUID abc with a resolution whose value is 2 and extension .jpg gives abc_2.jpg.
            return $"{guid}_{(int)resolutionType}{extension}";
        }

        static IEnumerable<string> LocalFiles(string pattern)
        {
            // Folders not yet created are skipped instead of making GetFiles throw.
            return new[] { WallpaperCacheHelper.LocalPath_0, WallpaperCacheHelper.LocalPath_1, WallpaperCacheHelper.LocalPath_2 }
                .Where(Directory.Exists)
                .SelectMany(folder => Directory.GetFiles(folder, pattern));
        }

        /// <summary>
        /// Fetches the file again when the storage's version differs from the one kept beside it; true
        /// when it was fetched.
        /// </summary>
        bool Sync(string key, string versionKey, string localPath, string localVersionPath)
        {
            // No remote version, because the storage is unreachable or lacks the file, keeps the
            // local copy as it is.
            var version = ReadText(versionKey)?.Trim();
            if (version == null) return false;
            // Skips the download only when both local files exist and the trimmed versions are
            // equal.
            if (File.Exists(localPath) && File.Exists(localVersionPath) && File.ReadAllText(localVersionPath).Trim() == version) return false;
            if (!Fetch(key, localPath, null)) return false;
            // The version is written only after a successful fetch, so a failed one is tried again
            // on the next Init.
            File.WriteAllText(localVersionPath, version);
            return true;
        }

        string ReadText(string key)
        {
            try
            {
                using (var response = WebRequest.Create(new Uri(_baseUrl + key)).GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception e) when (e is WebException || e is IOException || e is UriFormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Downloads the key to the path, reporting progress in percent; false when the storage has no such file.
        /// </summary>
        bool Fetch(string key, string localPath, Action<double> progressAction)
        {
            // Downloads go to a side file so a broken transfer never replaces a good local copy.
            var partPath = localPath + ".part";
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                using (var response = WebRequest.Create(new Uri(_baseUrl + key)).GetResponse())
                using (var input = response.GetResponseStream())
                using (var output = File.Create(partPath))
                {
                    var buffer = new byte[81920];
                    long done = 0;
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        done += read;
                        // Progress is reported only when the length is known: 40,960 of 163,840
                        // bytes gives 25.
                        if (response.ContentLength > 0) progressAction?.Invoke(done * 100.0 / response.ContentLength);
                    }
                }
                // File.Move does not overwrite, so the old file is removed first.
                if (File.Exists(localPath)) File.Delete(localPath);
                File.Move(partPath, localPath);
                return true;
            }
            catch (Exception e) when (e is WebException || e is IOException || e is UriFormatException)
            {
                // Removes the partial file left by a failed transfer.
                if (File.Exists(partPath)) File.Delete(partPath);
                return false;
            }
        }
    }

    /// <summary>
    /// 阿里云 OSS 数据源（默认）
    /// </summary>
    public class OssDataSource : StorageDataSource
    {
        /// <summary>
        /// The base address comes from the OssUrl setting.
        /// </summary>
        public OssDataSource() : base(Config.AppConfigManager.OssUrl) { }
    }

    /// <summary>
    /// 腾讯云 COS 数据源
    /// </summary>
    public class TencentDataSource : StorageDataSource
    {
        /// <summary>
        /// The base address comes from the TencentCosUrl setting.
        /// </summary>
        public TencentDataSource() : base(Config.AppConfigManager.TencentCosUrl) { }
    }

    /// <summary>
    /// 海外 OSS 数据源
    /// </summary>
    public class AbroadOssDataSource : StorageDataSource
    {
        /// <summary>
        /// 海外版壁纸目录文件名
        /// </summary>
        public static string DataBaseFileName = "DataBase_Abroad.json";

        /// <summary>
        /// The base address comes from the AbroadOssUrl setting.
        /// </summary>
        public AbroadOssDataSource() : base(Config.AppConfigManager.AbroadOssUrl) { }

        /// <summary>
        /// Only the index file changes; the version file is still DataBase_Version.txt.
        /// </summary>
        protected override string IndexFileName => DataBaseFileName;
    }
}
