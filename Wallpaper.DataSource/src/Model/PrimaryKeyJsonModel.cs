/*
 * Base class supplying the integer id, serialized under the key id.
 */
using Newtonsoft.Json;

namespace Wallpaper.DataSource.Model
{
    public class PrimaryKeyJsonModel
    {
        [JsonProperty("id")]
        public int Id { get; set; }
    }
}
