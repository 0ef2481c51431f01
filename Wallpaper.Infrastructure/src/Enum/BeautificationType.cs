/*
 * Kinds of beautification content, passed to DownloadBeautificationFile.
 */
namespace Wallpaper.Infrastructure.Enum
{
    /// <summary>
    /// 美化类型
    /// </summary>
    public enum BeautificationType
    {
        主题壁纸,
        桌面挂件,
        鼠标指针,
        系统音乐,
        主题颜色
    }
}
