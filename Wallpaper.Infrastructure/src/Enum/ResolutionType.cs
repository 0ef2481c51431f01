/*
 * Video resolution levels whose numeric values rise with resolution, from 0 to 4, then the kinds of
 * picture file a wallpaper has (5 to 9).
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

        _4K = 4,

        /// <summary>
        /// 预览图
        /// </summary>
        Resolution_Visual = 5,

        /// <summary>
        /// 描述（详情）图
        /// </summary>
        Resolution_Description = 6,

        Resolution_1080P_2K = 7,

        Resolution_2K_4K = 8,

        /// <summary>
        /// 用户导入的原文件（本地整图，与 1080P/2K 整图同类）
        /// </summary>
        Original = 9
    }
}
