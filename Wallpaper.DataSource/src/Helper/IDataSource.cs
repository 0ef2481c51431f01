/*
 * Describes a wallpaper and beautification data source: the index models, cached clock,
 * search-word and resource lists, and download and local-file operations.
 * Tencent_Oss_DataSourceHelper picks one implementation and awaits its Init right after choosing
 * it. Callers then reach these members through that helper's dataSource property. Init is the one
 * setup call declared here. The tuple from GetWallpaperSize names its parts pixelWidth,
 * pixelHeight and length.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wallpaper.DataSource.Model;
using Wallpaper.Infrastructure.Enum;

namespace Wallpaper.DataSource.Helper;

public interface IDataSource
{
    OssDataIndexModel OssDS { get; set; }
    LocalDataIndexModel LocalDS { get; set; }

    int NewPaperCount { get; set; }

    /// <summary>
    /// 缓存壁纸时钟的时间信息
    /// </summary>
    List<WallpaperClockModel> WallpaperClockModels { get; set; }
    /// <summary>
    /// 缓存桌面时钟配置信息
    /// </summary>
    List<ClockModel> DesktopClockModels { get; set; }
    /// <summary>
    /// 搜索关键词
    /// </summary>
    List<PlatformSearchKeyModel> SearchWordModels { get; set; }

    Task Init();

    Task<string> DownloadBeautificationFile(BeautificationType type, BeautificationFileType fileType, string guid, string destinationFilePath);

    void DeleteLocal(string guid);

    void SetLocalWallpaper(string filePath, string fileGuid, ResolutionType resolutionType);

    void UpdateLocalDataSource();
    Task<(int pixelWidth, int pixelHeight, long length)> GetWallpaperSize(bool isOssSource, string fileGuid, ResolutionType resolutionType);
    Task<string> DownloadWallpaperAsync(string fileGuid, ResolutionType resolutionType, Action<double> progressAction);

    Task<string> GetLocalWallpaperAsync(string fileGuid, ResolutionType resolutionType, Action<double> progressAction);
    Task<bool> DownloadClockResource(string guid);

    BubbleTextJsonModel BubbleText { get; set; }
    Task<string> DownloadClockPreviewdetail(BeautificationFileType fileType, string fileGuid);

    IconJsonModel[] iconModels { get; set; }

    ThemeJsonModel[] themeModels { get; set; }

    TaskbarJsonModel[] taskbarJsonModels { get; set; }

    FileExplorerJsonModel[] fileExplorerJsonModels { get; set; }

    StartMenuJsonModel[] startMenuJsonModels { get; set; }

    CursorJsonModel[] Cursor { get; set; }


}
