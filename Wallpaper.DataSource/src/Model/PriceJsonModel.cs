/*
 * Price option for a purchasable function, with its purchase type, count, amount, description,
 * discount and a recommended flag, mapped to snake_case JSON keys.
 */
using Newtonsoft.Json;

namespace Wallpaper.DataSource.Model
{
    /// <summary>
    /// Not derived from PrimaryKeyJsonModel, so it has no id; BuyCount is a string while Price and
    /// Discount are doubles.
    /// </summary>
    public class PriceJsonModel
    {
        /// <summary>
        /// JsonProperty maps the snake_case key package_name onto this property when serializing
        /// and deserializing.
        /// </summary>
        [JsonProperty("package_name")]
        public string PackageName { get; set; }

        /// <summary>
        /// 功能编号
        /// </summary>
        [JsonProperty("function_id")]
        public string FunctionId { get; set; }

        /// <summary>
        /// 购买类型
        /// </summary>
        [JsonProperty("purchasing_type")]
        public string PurchasingType { get; set; }

        /// <summary>
        /// 次数
        /// </summary>
        [JsonProperty("buy_count")]
        public string BuyCount { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        [JsonProperty("price")]
        public double Price { get; set; }
        /// <summary>
        /// 权益说明
        /// </summary>
        [JsonProperty("subject")]
        public string Subject { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        [JsonProperty("discount")]
        public double Discount { get; set; }

        /// <summary>
        /// 是否推荐
        /// </summary>
        [JsonProperty("recommended")]
        public bool Recommended { get; set; }
    }
}
