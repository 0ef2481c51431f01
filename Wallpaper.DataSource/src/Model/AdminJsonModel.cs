/*
 * Admin account record whose properties map to snake_case JSON keys, with the id inherited from
 * PrimaryKeyJsonModel.
 */
using Newtonsoft.Json;
using System;

namespace Wallpaper.DataSource.Model
{
    public class AdminJsonModel : PrimaryKeyJsonModel
    {
        [JsonProperty("user_name")]
        public string UserName { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("create_time")]
        public DateTime CreateTime { get; set; }
    }
}
