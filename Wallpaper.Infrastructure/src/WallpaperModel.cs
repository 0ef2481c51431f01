/*
 * Describes one wallpaper: a separate file path for each of four resolutions, whether it accepts
 * touch input, and its content kind. Nothing here checks that any path is set.
 */
using Wallpaper.Infrastructure.Enum;

namespace Wallpaper.Infrastructure
{
    public class WallpaperModel
    {
        public string FilePath_480P { get; set; }

        public string FilePath_720P { get; set; }

        public string FilePath_1080P { get; set; }

        public string FilePath_2K { get; set; }

        /// <summary>
        /// 是否支持触摸
        /// </summary>
        public bool IsTouchable { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public WallpaperType Type { get; set; }
    }
}
