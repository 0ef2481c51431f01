/*
 * Builds and hands out the folder and file paths under which the wallpaper app keeps its cache,
 * saved data, database, clock resources and history. The static constructor runs once on first use
 * of the class and resolves every path from the roaming application data folder, or, under UWP,
 * from a "Roaming" folder inside the package's local cache. That constructor creates the six Data
 * subfolders at once, while Init later creates the remaining listed folders and empty placeholder
 * files on a background thread and sets the flag that the beautification lookup checks. Other
 * static methods measure, search or delete the cache folder, or compute database paths for two
 * install types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Wallpaper.Infrastructure.Enum;

namespace Wallpaper.DataSource.Helper
{
    public class WallpaperCacheHelper
    {
        public static string cosPath;

        public static string cacheFolderPath { get; set; }
        
        private static string localFolderPath { get; set; }

        /// <summary>
        /// Set only by Init; until then GetBeautificationCacheFilePath returns false with a null
        /// path.
        /// </summary>
        private static bool isInit { get; set; }

        private static string packageFolderPath { get; set; }

        private static string historyRecordPath { get; set; }

        private static string historyBeautificationFileDataPath { get; set; }

        private static int CacheDays = 5;

        /// <summary>
        /// Folders that Init makes sure exist; filled once by the static constructor, in
        /// parent-before-child order so each CreateDirectory call meets an existing parent.
        /// </summary>
        public static List<string> DirectoryList { get; set; } = new List<string>();

        /// <summary>
        /// Files that Init creates empty when they are missing, so that later readers find a file
        /// even on first run.
        /// </summary>
        public static List<string> FileList { get; set; } = new List<string>();
        
        public static string DatabaseVersionFolderPath { get; set; }

        public static string WallpaperClockFolderPath { get; set; }
        public static string ClockResourceFolderPath { get; set; }
        public static string ClockResourceImgFolderPath { get; set; }

        public static string CachePath_0 { get; set; }
        public static string CachePath_1 { get; set; }
        public static string CachePath_2 { get; set; }

        public static string LocalDataSourceFilePath { get; set; }

        public static string LocalPath_0 { get; set; }
        public static string LocalPath_1 { get; set; }
        public static string LocalPath_2 { get; set; }

        // 数据库版本号文件路径
        public static string DatabaseVersionPath { get; set; }
        // 数据库文件路径
        public static string DatabasePath { get; set; }
        
        // 壁纸时钟文件路径
        public static string WallpaperClockPath { get; set; }
        // 壁纸时钟版本号文件路径
        public static string WallpaperClockVersionPath { get; set; }
        
        private static string localFileDataPath { get; set; }
        private static string historyRecordDataSourcePath { get; set; }
        private static string localFileDataSourcePath { get; set; }

        /// <summary>
        /// Runs once, before any static member is first used, so every path below is set by then
        /// and the same for the whole process.
        /// </summary>
        static WallpaperCacheHelper()
        {
            ClearOldCache();
            var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (Config.AppConfigManager.IsUwp)
            {
                // Under UWP, the roaming layout is rebuilt inside the package's local cache
                // folder, so the subfolders below keep the same relative shape on both platforms.
                folderPath = Path.Combine(Windows.Storage.ApplicationData.Current.LocalCacheFolder.Path, "Roaming");
            }
            var packageName = Config.AppConfigManager.PackageName;
            cacheFolderPath = Path.Combine(folderPath, packageName, "CacheData");
            localFolderPath = Path.Combine(folderPath, packageName, "SaveData");
            packageFolderPath = Path.Combine(folderPath, packageName);
            DatabaseVersionFolderPath = Path.Combine(folderPath, packageName, "Database");
            WallpaperClockFolderPath = Path.Combine(folderPath, packageName, "WallpaperClock");
            ClockResourceFolderPath = Path.Combine(folderPath, packageName, "Resource");
            ClockResourceImgFolderPath = Path.Combine(folderPath, packageName,"Clock","Preview");
            cosPath = Path.Combine(folderPath, packageName, "CosConfig");
            
             
            historyRecordPath = Path.Combine(packageFolderPath, "History");
            historyBeautificationFileDataPath = Path.Combine(historyRecordPath, "Beautification");

            // FolderCheck creates each folder before returning its path, so these six exist as
            // soon as the class is loaded. For example, on desktop the first one becomes
            // %AppData%\<PackageName>\CacheData\Data\Static.
            CachePath_0 = FolderCheck(Path.Combine(cacheFolderPath, "Data", "Static"));
            CachePath_1 = FolderCheck(Path.Combine(cacheFolderPath, "Data", "Dynamic"));
            CachePath_2 = FolderCheck(Path.Combine(cacheFolderPath, "Data", "Web"));
            
            LocalDataSourceFilePath = Path.Combine(localFolderPath, "DataSource.json");

            LocalPath_0 = FolderCheck(Path.Combine(localFolderPath, "Data", "Static"));
            LocalPath_1 = FolderCheck(Path.Combine(localFolderPath, "Data", "Dynamic"));
            LocalPath_2 = FolderCheck(Path.Combine(localFolderPath, "Data", "Web"));
            DatabaseVersionPath = Path.Combine(DatabaseVersionFolderPath, "DataBase_Version.txt");
            // json路径
            if (Config.AppConfigManager.IsAbroad && Config.AppConfigManager.PackageChannel == Torlavex.Models.App.PublishPlatform.Microsoft)
            {
                DatabasePath = Path.Combine(DatabaseVersionFolderPath, AbroadOssDataSource.DataBaseFileName);
            }
            else
            {
                DatabasePath = Path.Combine(DatabaseVersionFolderPath, "DataBase.json");
            }
            WallpaperClockPath = Path.Combine(WallpaperClockFolderPath, "WallpaperClock.json");
            WallpaperClockVersionPath = Path.Combine(WallpaperClockFolderPath, "WallpaperClockVersion.txt");
            localFileDataPath = Path.Combine(packageFolderPath, "Local");
            historyRecordDataSourcePath = Path.Combine(historyRecordPath, "Data.json");
            localFileDataSourcePath = Path.Combine(localFileDataPath, "Data.json");

            // The two Web folders are left out of this list; they were already created by
            // FolderCheck above.
            DirectoryList.Add(cacheFolderPath);
            DirectoryList.Add(localFolderPath);
            DirectoryList.Add(packageFolderPath);
            DirectoryList.Add(DatabaseVersionFolderPath);
            DirectoryList.Add(WallpaperClockFolderPath);
            DirectoryList.Add(ClockResourceFolderPath);
            DirectoryList.Add(ClockResourceImgFolderPath);
            DirectoryList.Add(historyRecordPath);
            DirectoryList.Add(historyBeautificationFileDataPath);
            DirectoryList.Add(CachePath_0);
            DirectoryList.Add(CachePath_1);
            DirectoryList.Add(LocalPath_0);
            DirectoryList.Add(LocalPath_1);
            DirectoryList.Add(localFileDataPath);
            DirectoryList.Add(cosPath);

            FileList.Add(LocalDataSourceFilePath);
            FileList.Add(historyRecordDataSourcePath);
            FileList.Add(localFileDataSourcePath);

        }

        /// <summary>
        /// Instance wrapper around the static cache path, for callers that hold an object of this
        /// class.
        /// </summary>
        public string GetCacheFolderPath()
        {
            return cacheFolderPath;
        }
        
        // 清理总缓存
        public static void ClearCache()
        {
            if (Directory.Exists(cacheFolderPath))
            {
                Directory.Delete(cacheFolderPath,true);
            }
        }
        
        // 返回缓存大小,没有则返回0
        public static long GetCacheSize()
        {
            // 检查路径是否存在
            if (!Directory.Exists(cacheFolderPath))
            {
                return 0;
            }
            // 获取缓存目录下所有文件的大小总和
            long totalSize = 0;
            // Recursive listing, so files in every nested folder are counted; a file removed
            // between this listing and the Length read below makes FileInfo throw.
            string[] files = Directory.GetFiles(cacheFolderPath, "*", SearchOption.AllDirectories);
            foreach (string file in files)
            {
                FileInfo fileInfo = new FileInfo(file);
                totalSize += fileInfo.Length;
            }
            return totalSize;
        }
        
        
        // 检查缓存文件夹是否有该文件名的文件，有则返回路径
        public static string FindCacheFile(string fileName)
        {
            // 检查路径是否存在
            if (Directory.Exists(cacheFolderPath))
            {
                // 查找文件名
                string[] files = Directory.GetFiles(cacheFolderPath, fileName, SearchOption.AllDirectories);
                if (files.Length > 0)
                {
                    // 返回第一个文件名的路径
                    return files[0];
                }
            }

            return null; // 文件不存在
        }

        // 遍历缓存文件并计算其存在天数
        private static void ClearOldCache()
        {
            //检查缓存路径是否存在
            if (Directory.Exists(cacheFolderPath))
            {
                string[] files = Directory.GetFiles(cacheFolderPath, "*.*", SearchOption.AllDirectories);
                foreach (string file in files)
                {
                    DateTime creationTime = File.GetCreationTime(file);
                    TimeSpan timeSpan = DateTime.Now.Date - creationTime;
                }
            }
        }
        /// <summary>
        /// Creates the folder, including any missing parents, when absent and returns the same path
        /// so it can be assigned inline.
        /// </summary>
        private static string FolderCheck(string folderPath)
        {
            //检查缓存路径是否存在
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            return folderPath;
        }

        /// <summary>
        /// Returns a task that finishes after all listed folders and files exist; callers should
        /// await it before relying on GetBeautificationCacheFilePath, which reports nothing until
        /// the flag is set.
        /// </summary>
        public static Task Init()
        {
            return Task.Run(() =>
            {
                try
                {
                    foreach (var dir in DirectoryList)
                    {
                        if (!Directory.Exists(dir))
                        {
                            Directory.CreateDirectory(dir);
                        }
                    }

                    foreach (var fileName in FileList)
                    {
                        if (!File.Exists(fileName))
                        {
                            // File.Create opens a stream; the using block closes it right away so
                            // the new empty file is not left locked.
                            using (File.Create(fileName))
                            {
                            }
                        }
                    }

                    isInit = true;
                }
                catch (Newtonsoft.Json.JsonSerializationException)
                {
                    isInit = true;
                }
            });
        }

        // 根据Guid获取美化缓存
        public static bool GetBeautificationCacheFilePath(BeautificationType beautification, BeautificationFileType fileType, string Guid,
            out string filePath)
        {
            if (isInit)
            {
                var fileName = string.Empty;
                if (fileType == BeautificationFileType.preview)
                {
                    fileName = Guid + "_preview.jpg";
                }
                else if (fileType == BeautificationFileType.detail)
                {
                    fileName = Guid + "_detail.jpg";
                }
                else if (fileType == BeautificationFileType.work)
                {
                    if (beautification == BeautificationType.主题壁纸)
                        fileName = Guid + ".zip";
                    else if (beautification == BeautificationType.桌面挂件)
                        fileName = Guid + ".zip";
                    else if (beautification == BeautificationType.鼠标指针)
                        fileName = Guid + ".skin7";
                    else if (beautification == BeautificationType.系统音乐)
                        fileName = Guid + ".png";
                    else if (beautification == BeautificationType.主题颜色)
                        fileName = Guid + ".png";
                }

                var file = Path.Combine(historyBeautificationFileDataPath, fileName);
                // filePath is assigned before the existence check, so callers get the expected
                // path even when the method returns false, for example to download into it.
                filePath = file;
                if (Path.HasExtension(file))
                {
                    if (File.Exists(file)) return true;
                }
                else
                {
                    if (File.Exists(file)) return true;
                }

                return false;
            }

            // Before Init has run, the out parameter is null rather than a path.
            filePath = null;
            return false;
        }

        // 获取UWP的数据库资源库地址
        public static string GetUwpDatabasePath()
        {
            var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var packageFolderName = "EvviviaTorlaVexTechnologyCo.60987258B3602_63m8b6nby1dvp";
            var path = Path.Combine(folderPath, "Packages", packageFolderName, "LocalCache",
                "Roaming", Config.AppConfigManager.PackageName, "Database", "DataBase.json");
            return path;
        }
        
        // 获取桌面版数据库资源库地址
        public static string GetYsgDatabasePath()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                 Config.AppConfigManager.PackageName_MicrosoftStore_Exe, 
                 "Database", "DataBase.json");
            return path;
        }
    }
}
