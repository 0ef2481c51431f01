using Newtonsoft.Json;
using System;

namespace Wallpaper.DataSource.Model
{
    /// <summary>
    /// Shared fields for cursor, file explorer, icon, start menu and taskbar items. IsFree and
    /// IsDeleted are ints, not bools, so the JSON carries numbers for them. AuthorId stays null
    /// when no author is given.
    /// </summary>
    public class BeautificationBaseJsonModel : PrimaryKeyJsonModel
    {
        /// <summary>
        /// 名称
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// MD5
        /// </summary>
        [JsonProperty("md5")]
        public string Md5 { get; set; }

        /// <summary>
        /// 是否免费
        /// </summary>
        [JsonProperty("is_free")]
        public int IsFree { get; set; }

        /// <summary>
        /// 是否删除
        /// </summary>
        [JsonProperty("is_deleted")]
        public int IsDeleted { get; set; }

        /// <summary>
        /// 唯一标识
        /// </summary>
        [JsonProperty("guid")]
        public string Guid { get; set; }

        /// <summary>
        /// 作者ID
        /// </summary>
        [JsonProperty("author_id")]
        public Nullable<int> AuthorId { get; set; }

        /// <summary>
        /// 热门程度
        /// </summary>
        [JsonProperty("hot")]
        public int Hot { get; set; }

        /// <summary>
        /// 价格(珏)
        /// </summary>
        [JsonProperty("price")]
        public int Price { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("create_time")]
        public DateTime CreateTime { get; set; }
    }
}
