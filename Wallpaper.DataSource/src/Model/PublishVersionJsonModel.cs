/*
 * Release version record; the JSON key version_code maps onto Version, and channels form a string
 * array.
 */
using Newtonsoft.Json;

namespace Wallpaper.DataSource.Model
{
    public class PublishVersionJsonModel : PrimaryKeyJsonModel
    {
        [JsonProperty("version_code")]
        public string Version { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("channel")]
        public string[] Channel { get; set; }
    }
}
