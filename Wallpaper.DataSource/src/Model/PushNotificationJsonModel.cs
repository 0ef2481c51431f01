/*
 * Announcement record with content, target version and channel lists, and expiry, publish and
 * creation times, mapped to snake_case JSON keys.
 */
using Newtonsoft.Json;
using System;

namespace Wallpaper.DataSource.Model
{
    /// <summary>
    /// Version and Channel are arrays, so one notice can list several versions and channels; the
    /// three DateTime fields need JSON dates Newtonsoft.Json can parse.
    /// </summary>
    public class PushNotificationJsonModel : PrimaryKeyJsonModel
    {
        /// <summary>
        /// 公告内容
        /// </summary>
        [JsonProperty("content")]
        public string Content { get; set; }

        /// <summary>
        /// 对应版本
        /// </summary>
        [JsonProperty("version")]
        public string[] Version { get; set; }

        /// <summary>
        /// 渠道
        /// </summary>
        [JsonProperty("channel")]
        public string[] Channel { get; set; }

        /// <summary>
        /// 过期时间
        /// </summary>
        [JsonProperty("expired_date")]
        public DateTime ExpiredDate { get; set; }

        /// <summary>
        /// 发布时间
        /// </summary>
        [JsonProperty("publish_date")]
        public DateTime PublishDate { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("create_time")]
        public DateTime CreateTime { get; set; }
    }
}
