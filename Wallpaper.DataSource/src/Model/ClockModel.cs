using System;

namespace Wallpaper.DataSource.Model
{
    /// <summary>
    /// 桌面时钟Model
    /// </summary>
    public class ClockModel
    {
        /// <summary>
        /// 时钟名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// GUID
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// Vip状态 true 是vip false 非Vip
        /// </summary>
        public bool IsVip { get; set; }


        /// <summary>
        /// 时钟标签
        /// </summary>
        public string Labels { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime Create_Time { get; set; }
    }
}
