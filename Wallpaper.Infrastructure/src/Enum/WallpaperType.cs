/*
 * Wallpaper content kinds with fixed integer values 0 to 5; Picture, value 0, is the default.
 */
namespace Wallpaper.Infrastructure.Enum
{
    /// <summary>
    /// 壁纸类型（图片0、视频1、web2、exe3、mmd4）
    /// </summary>
    public enum WallpaperType
    {
        Picture = 0,
        Video = 1,
        Web = 2,
        Exe = 3,
        Beautification = 4,

        /// <summary>
        /// 用户自定义（轮播）
        /// </summary>
        Customization = 5
    }
}
