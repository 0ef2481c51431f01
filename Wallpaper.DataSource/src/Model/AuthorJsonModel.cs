using Newtonsoft.Json;

namespace Wallpaper.DataSource.Model
{
    /// <summary>
    /// Author profile using the same JSON keys as AuthorApplyJsonModel, without status,
    /// reject_reason and admin_id. Renaming a JsonProperty in only one of the two makes their
    /// formats differ. CreateTime is kept as a string.
    /// </summary>
    public class AuthorJsonModel : PrimaryKeyJsonModel
    {
        /// <summary>
        /// 姓名
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// 头像
        /// </summary>
        [JsonProperty("avatar")]
        public string Avatar { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; set; }
        /// <summary>
        /// 昵称
        /// </summary>
        [JsonProperty("nick_name")]
        public string NickName { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        [JsonProperty("phone_no")]
        public string PhoneNo { get; set; }
        /// <summary>
        /// 身份证
        /// </summary>
        [JsonProperty("id_card")]
        public string IdCard { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        [JsonProperty("email")]
        public string Email { get; set; }
        /// <summary>
        /// 身份证正面
        /// </summary>
        [JsonProperty("id_card_front")]
        public string IdCardFront { get; set; }
        /// <summary>
        /// 身份证反面
        /// </summary>
        [JsonProperty("id_card_back")]
        public string IdCardBack { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("create_time")]
        public string CreateTime { get; set; }

    }
}
