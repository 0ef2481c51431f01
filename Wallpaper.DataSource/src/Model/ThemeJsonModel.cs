using Newtonsoft.Json;
using System;

namespace Wallpaper.DataSource.Model
{
    /// <summary>
    /// A theme points to one item per kind by GUID, not by id: wallpaper, icon, cursor, file
    /// explorer, taskbar and start menu. It does not inherit BeautificationBaseJsonModel, so it has
    /// no price, MD5 or is_free. The JSON key names differ from the property names.
    /// </summary>
    public class ThemeJsonModel : PrimaryKeyJsonModel
    {
        /// <summary>
        /// 名称
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// 是否删除
        /// </summary>
        [JsonProperty("is_deleted")]
        public int IsDeleted { get; set; }

        /// <summary>
        /// 唯一标识
        /// </summary>
        [JsonProperty("guid")]
        public string Guid { get; set; }

        /// <summary>
        /// 作者ID
        /// </summary>
        [JsonProperty("author_id")]
        public Nullable<int> AuthorId { get; set; }

        /// <summary>
        /// 热门程度
        /// </summary>
        [JsonProperty("hot")]
        public int Hot { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("create_time")]
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 壁纸GUID
        /// </summary>
        [JsonProperty("wallpaper")]
        public string Wallpaper_GUID { get; set; }

        /// <summary>
        /// 图标GUID
        /// </summary>
        [JsonProperty("icon")]
        public string Icon_GUID { get; set; }

        /// <summary>
        /// 鼠标GUID
        /// </summary>
        [JsonProperty("cursor")]
        public string Cursor_GUID { get; set; }

        /// <summary>
        /// 资源管理器GUID
        /// </summary>
        [JsonProperty("fileexplorer")]
        public string File_Explorer_GUID { get; set; }

        /// <summary>
        /// 任务栏GUID
        /// </summary>
        [JsonProperty("taskbar")]
        public string Taskbar_GUID { get; set; }

        /// <summary>
        /// 开始菜单GUID
        /// </summary>
        [JsonProperty("startmenu")]
        public string StartMenu_GUID { get; set; }
    }
}
