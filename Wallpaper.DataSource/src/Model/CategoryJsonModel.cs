using Newtonsoft.Json;
using System;

namespace Wallpaper.DataSource.Model
{
    /// <summary>
    /// Category row. Type uses the numbering in the summary below, and Index sets the display order
    /// of categories.
    /// </summary>
    public class CategoryJsonModel : PrimaryKeyJsonModel
    {
        /// <summary>
        /// 分类名称
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// 分类类型：1 壁纸， 2 鼠标样式， 3 图标， 4 任务栏，5 资源管理器，6 开始菜单
        /// </summary>
        [JsonProperty("type")]
        public int Type { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("create_time")]
        public DateTime CreateTime { get; set; }
    }
}
