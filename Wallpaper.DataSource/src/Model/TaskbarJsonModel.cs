/*
 * Taskbar style item: the inherited beautification fields plus color, transparency and material.
 */
using Newtonsoft.Json;

namespace Wallpaper.DataSource.Model
{
    /// <summary>
    /// Color is kept as a string, while Transparent and Material are plain ints.
    /// </summary>
    public class TaskbarJsonModel:BeautificationBaseJsonModel
    {
        /// <summary>
        /// 颜色
        /// </summary>
        [JsonProperty("color")]
        public string Color { get; set; }
        /// <summary>
        /// 透明度
        /// </summary>
        [JsonProperty("transparent")]
        public int Transparent { get; set; }
        /// <summary>
        /// 材质
        /// </summary>
        [JsonProperty("material")]
        public int Material { get; set; }
    }
}
