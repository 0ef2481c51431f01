/*
 * Video resolution levels whose numeric values rise with resolution, from 0 to 4.
 */
using System;

namespace Wallpaper.Infrastructure.Enum
{
    /// <summary>
    /// 视频分辨率类型
    /// </summary>
    public enum ResolutionType
    {
        _360P = 0,

        _720P = 1,

        _1080P = 2,

        _2K = 3,

        _4K = 4
    }
}
