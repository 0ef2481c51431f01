namespace Wallpaper.Infrastructure.Enum
{
    /// <summary>
    /// 壁纸分类（目录中的 "wc" 值）；目录以数字给出，没有调用方用到具体成员。
    /// </summary>
    public enum WallpaperCategory
    {
    }
}
