using System;
using System.Configuration;
using Torlavex.Models.App;

namespace Wallpaper.Config
{
    /// <summary>
    /// The package's settings, read from the app's settings (appSettings of its .config file).
    /// </summary>
    public static class AppConfigManager
    {
        /// <summary>
        /// 发布渠道
        /// </summary>
        public static PublishPlatform PackageChannel { get; set; } =
            Enum.TryParse(ConfigurationManager.AppSettings["PackageChannel"], out PublishPlatform channel) ? channel : PublishPlatform.无;

        /// <summary>
        /// 是否海外版
        /// </summary>
        public static bool IsAbroad { get; set; } = Flag("IsAbroad");

        /// <summary>
        /// 是否 UWP 包
        /// </summary>
        public static bool IsUwp { get; set; } = Flag("IsUwp");

        /// <summary>
        /// 包名，即 AppData 下的数据文件夹名
        /// </summary>
        public static string PackageName { get; set; } = ConfigurationManager.AppSettings["PackageName"] ?? "Wallpaper";

        /// <summary>
        /// 微软商店 exe 版的包名
        /// </summary>
        public static string PackageName_MicrosoftStore_Exe { get; set; } =
            ConfigurationManager.AppSettings["PackageName_MicrosoftStore_Exe"] ?? PackageName;

        /// <summary>
        /// Base addresses of the object storages the three data sources read (http(s):// or file://).
        /// </summary>
        public static string OssUrl { get; set; } = ConfigurationManager.AppSettings["OssUrl"];

        public static string TencentCosUrl { get; set; } = ConfigurationManager.AppSettings["TencentCosUrl"];

        public static string AbroadOssUrl { get; set; } = ConfigurationManager.AppSettings["AbroadOssUrl"];

        /// <summary>
        /// Base address of the backend REST API.
        /// </summary>
        public static string ApiUrl { get; set; } = ConfigurationManager.AppSettings["ApiUrl"] ?? "http://localhost:5080/";

        /// <summary>
        /// Base address of the payment server (student verification, email binding, subscription signing).
        /// </summary>
        public static string PayUrl { get; set; } = ConfigurationManager.AppSettings["PayUrl"] ?? "http://localhost:5080/";

        static bool Flag(string name)
        {
            return bool.TryParse(ConfigurationManager.AppSettings[name], out var value) && value;
        }
    }
}
