using Newtonsoft.Json;
using System;

namespace Wallpaper.DataSource.Model
{
    /// <summary>
    /// A wallpaper submitted by an author for review. Unlike in WallpaperJsonModel, AuthorId is a
    /// plain int here, so a missing author_id reads as 0, not null. Status follows the 0/1/2 scheme
    /// in its summary, and RejectReason applies when Status is 2. Tags and Badge are arrays and
    /// stay null when the JSON omits them.
    /// </summary>
    public class UploadWallpaperJsonModel : PrimaryKeyJsonModel
    {
        /// <summary>
        /// 作者ID
        /// </summary>
        [JsonProperty("author_id")]
        public int AuthorId { get; set; }

        /// <summary>
        /// 分类ID
        /// </summary>
        [JsonProperty("category_id")]
        public int CategoryId { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        [JsonProperty("type")]
        public int Type { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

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
        /// 说明
        /// </summary>
        [JsonProperty("comment")]
        public string Comment { get; set; }

        /// <summary>
        /// 状态: 0 申请中， 1 已通过， 2 被驳回
        /// </summary>
        [JsonProperty("status")]
        public int Status { get; set; }

        /// <summary>
        /// 驳回原因
        /// </summary>
        [JsonProperty("reject_reason")]
        public string RejectReason { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        [JsonProperty("version")]
        public string Version { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("create_time")]
        public DateTime CreateTime { get; set; }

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
    }
}
