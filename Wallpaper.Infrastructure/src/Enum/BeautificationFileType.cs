/*
 * Member names appear in clock image keys, e.g. {guid}_detail.jpg.
 */
namespace Wallpaper.Infrastructure.Enum
{
    /// <summary>
    /// 美化文件类型：预览图、详情图、作品文件
    /// </summary>
    public enum BeautificationFileType
    {
        preview,
        detail,
        work
    }
}
