/*
 * Exposes the data layer as static calls that forward to the source held by
 * Tencent_Oss_DataSourceHelper.Instance, and turns that source's asynchronous methods into
 * blocking ones by reading Result. The static constructor runs before any member is first used, so
 * the source's Init has finished before anything here is returned. Version, Price and ABGroup are
 * read from storage once and kept for the life of the process; a missing list becomes empty, while
 * a missing A/B file leaves ABGroup null.
 */
using System.Collections.Generic;
using Wallpaper.DataSource.Model;
using Wallpaper.Infrastructure.Enum;

namespace Wallpaper.DataSource.Helper
{
    /// <summary>
    /// Static face of the data layer over Tencent_Oss_DataSourceHelper.Instance.dataSource. It loads
    /// itself on first use: the chosen source's Init, then the versions, prices and A/B groups.
    /// </summary>
    public static class DataSourceHelper
    {
        static DataSourceHelper()
        {
            // Blocks the first caller until the catalogue and lists have loaded; an exception
            // thrown here surfaces as a TypeInitializationException, and every later use of the
            // class throws again.
            Tencent_Oss_DataSourceHelper.Instance.Init().Wait();
            Version = Storage.Read<List<WallpaperVersionJsonModel>>("Version.json") ?? new List<WallpaperVersionJsonModel>();
            Price = Storage.Read<List<PriceJsonModel>>("Price.json") ?? new List<PriceJsonModel>();
            ABGroup = Storage.Read<ABGroup>("ABGroup.json");
        }

        static IDataSource Source => Tencent_Oss_DataSourceHelper.Instance.dataSource;

        /// <summary>
        /// The cast throws InvalidCastException if the chosen source is not a StorageDataSource.
        /// </summary>
        static StorageDataSource Storage => (StorageDataSource)Source;

        public static OssDataIndexModel OssDS => Source.OssDS;

        public static LocalDataIndexModel LocalDS => Source.LocalDS;

        public static List<PlatformSearchKeyModel> SearchWordModels => Source.SearchWordModels;

        /// <summary>
        /// 各渠道的最新版本
        /// </summary>
        public static IEnumerable<WallpaperVersionJsonModel> Version { get; }

        /// <summary>
        /// 价格表
        /// </summary>
        public static IEnumerable<PriceJsonModel> Price { get; }

        /// <summary>
        /// A/B 测试配置（无配置时为 null）
        /// </summary>
        public static ABGroup ABGroup { get; }

        public static void SetLocalWallpaper(string filePath, string guid, ResolutionType resolutionType)
        {
            Source.SetLocalWallpaper(filePath, guid, resolutionType);
        }

        public static void UpdateLocalDataSource()
        {
            Source.UpdateLocalDataSource();
        }

        public static void DeleteLocal(string guid)
        {
            Source.DeleteLocal(guid);
        }

        public static (int, int, long) GetWallpaperSize(bool isOssSource, string guid, ResolutionType resolutionType)
        {
            // Result blocks the calling thread; a wallpaper that cannot be found or fetched gives
            // (0, 0, 0).
            return Source.GetWallpaperSize(isOssSource, guid, resolutionType).Result;
        }

        public static string DownloadWallpaper(string guid, ResolutionType resolutionType)
        {
            // With no progress callback nothing is reported; the result is null when the GUID is
            // not in the catalogue or the download fails.
            return Source.DownloadWallpaperAsync(guid, resolutionType, null).Result;
        }

        public static string GetLocalWallpaper(string guid, ResolutionType resolutionType)
        {
            return Source.GetLocalWallpaperAsync(guid, resolutionType, null).Result;
        }

        public static void UploadFile(string ossKey, string localFilePath)
        {
            Storage.Upload(ossKey, localFilePath);
        }
    }
}
