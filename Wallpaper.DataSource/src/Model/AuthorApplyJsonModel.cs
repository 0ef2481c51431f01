/*
 * Author application record whose properties map to snake_case JSON keys, holding identity and
 * contact details, a review status and a reject reason.
 */
using Newtonsoft.Json;
using System;

namespace Wallpaper.DataSource.Model
{
    public class AuthorApplyJsonModel : PrimaryKeyJsonModel
    {
        [JsonProperty("nick_name")]
        public string NickName { get; set; }

        [JsonProperty("avatar")]
        public string Avatar { get; set; }

        [JsonProperty("user_id")]
        public string UserId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("id_card")]
        public string IdCard { get; set; }

        [JsonProperty("id_card_front")]
        public string IdCardFront { get; set; }

        [JsonProperty("id_card_back")]
        public string IdCardBack { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phone_no")]
        public string PhoneNo { get; set; }

        /// <summary>
        /// Kept as a string, unlike the DateTime create_time in several other models, so no date
        /// parsing happens on deserialization.
        /// </summary>
        [JsonProperty("create_time")]
        public string CreateTime { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("reject_reason")]
        public string RejectReason { get; set; }

        /// <summary>
        /// Nullable, so a null or absent admin_id deserializes to null rather than 0.
        /// </summary>
        [JsonProperty("admin_id")]
        public Nullable<int> AdminId { get; set; }
    }
}
