using Newtonsoft.Json;
using System;

namespace Wallpaper.DataSource.Model
{
    /// <summary>
    /// Published wallpaper record. AuthorId and AdminId are nullable and stay null when the JSON
    /// omits them. Price is an integer count of the unit named in its summary. IsFree, IsDeleted
    /// and ResolutionSupport are integers, not booleans. Tags and Badge are arrays that may be
    /// null.
    /// </summary>
    public class WallpaperJsonModel : PrimaryKeyJsonModel
    {
        /// <summary>
        /// 名称
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        [JsonProperty("type")]
        public int Type { get; set; }

        /// <summary>
        /// 分类ID
        /// </summary>
        [JsonProperty("category_id")]
        public int CategoryId { get; set; }

        /// <summary>
        /// 唯一标识
        /// </summary>
        [JsonProperty("guid")]
        public string Guid { get; set; }

        /// <summary>
        /// MD5
        /// </summary>
        [JsonProperty("md5")]
        public string Md5 { get; set; }

        /// <summary>
        /// 拓展文件
        /// </summary>
        [JsonProperty("extension")]
        public string Extension { get; set; }

        /// <summary>
        /// 作者ID
        /// </summary>
        [JsonProperty("author_id")]
        public Nullable<int> AuthorId { get; set; }

        /// <summary>
        /// 管理员ID
        /// </summary>
        [JsonProperty("admin_id")]
        public Nullable<int> AdminId { get; set; }

        /// <summary>
        /// 价格(珏)
        /// </summary>
        [JsonProperty("price")]
        public int Price { get; set; }

        /// <summary>
        /// 热门程度
        /// </summary>
        [JsonProperty("hot")]
        public int Hot { get; set; }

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
        /// 分辨率支持
        /// </summary>
        [JsonProperty("resolution_support")]
        public int ResolutionSupport { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("create_time")]
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 标签
        /// </summary>
        [JsonProperty("tags")]
        public string[] Tags { get; set; }

        /// <summary>
        /// 徽章(例. "新"，"独家")
        /// </summary>
        [JsonProperty("badge")]
        public string[] Badge { get; set; }

        /// <summary>
        /// 作者姓名
        /// </summary>
        [JsonProperty("author_name")]
        public string AuthorName { get; set; }

        /// <summary>
        /// 作者头像
        /// </summary>
        [JsonProperty("author_avatar")]
        public string AuthorAvatar { get; set; }

        /// <summary>
        /// Unlike the int flags above, this one is a bool.
        /// </summary>
        [JsonProperty("is_local_file")]
        public bool IsLocalFile { get; set; }
    }

    /// <summary>
    /// A version and channel pair with no JsonProperty, so the JSON keys match the property names.
    /// </summary>
    public class WallpaperVersionJsonModel
    {
        /// <summary>
        /// 壁纸版本号
        /// </summary>
        public string Version {get;set;}

        /// <summary>
        /// 渠道
        /// </summary>
        public string Channel { get; set; }
    }
}
