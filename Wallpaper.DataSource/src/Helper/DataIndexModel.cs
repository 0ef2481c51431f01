/*
 * Holds the JSON shapes used for the wallpaper index and for web API replies. A reply arrives as
 * CommonResponseJsonModel, and its data string is parsed a second time, either as QuerySet<T>
 * records or as a plain array. OssDataIndexModel and LocalDataIndexModel share the WallpaperModels
 * list from DataIndexModel. Each entry in that list is a WallpaperDescriptionJsonModel stored
 * under short JSON keys.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Wallpaper.Infrastructure.Enum;

namespace Wallpaper.DataSource.Helper;

public class CommonResponseJsonModel
{
    public bool is_success { get; set; }

    /// <summary>
    /// Carries nested JSON as text rather than as an object, so callers must deserialize it again
    /// into the type they expect.
    /// </summary>
    public string data { get; set; }

    public string info { get; set; }
}

public class QuerySet<T>
{
    public string model { get; set; }
    /// <summary>
    /// A pk of 0 or less on the first record makes WallpaperAPIHelper.BasicWebAPI read the data as
    /// a plain array instead.
    /// </summary>
    public int pk { get; set; }

    public T fields { get; set; }
}
public class OssDataIndexModel : DataIndexModel
{
    public List<string> Tags { get; set; }

    public List<string> Categorys_0 { get; set; }

    public List<string> Categorys_1 { get; set; }

    public List<string> Categorys_2 { get; set; }

    /// <summary>
    /// Newtonsoft.Json skips this property, so the four type names come from this initializer and
    /// are never read from or written to the index JSON.
    /// </summary>
    [JsonIgnore]
    public string[] Types { get; set; } = new string[] { "Picture", "Video", "Web", "Exe" };
}
public class LocalDataIndexModel : DataIndexModel
{

}
public class DataIndexModel
{
    public List<WallpaperDescriptionJsonModel> WallpaperModels { get; set; }
}
public class WallpaperDescriptionJsonModel : ICloneable
{
    /// <summary>
    /// The short keys are the serialized names; changing one stops existing index JSON from filling
    /// the property.
    /// </summary>
    [JsonProperty("n")]
    public string Name { get; set; }

    [JsonProperty("t")]
    public int Type { get; set; }

    [JsonProperty("g")]
    public string GUID { get; set; }

    [JsonProperty("c")]
    public int Category { get; set; }

    [JsonProperty("h")]
    public int Hot { get; set; }

    [JsonProperty("h2")]
    public int Hot2 { get; set; }

    /// <summary>
    /// 主站各渠道渠道的热度
    /// </summary>
    [JsonProperty("hWQL")]
    public int Hot_WQL { get; set; }

    /// <summary>
    /// 奇虎各渠道渠道的热度
    /// </summary>
    [JsonProperty("hQHSEM")]
    public int Hot_QHSEM { get; set; }

    /// <summary>
    /// 腾讯应用酒馆渠道的热度
    /// </summary>
    [JsonProperty("hYSGMS")]
    public int Hot_YSGMS { get; set; }

    [JsonProperty("Has4k")]
    public int Has4k { get; set; }

    [JsonProperty("HasClock")]
    public int HasClock { get; set; }

    [JsonProperty("wc")]
    public WallpaperCategory WallpaperCategory { get; set; }

    [JsonProperty("m")]
    public string MD5 { get; set; }

    [JsonProperty("a")]
    public string Author { get; set; }

    [JsonProperty("e")]
    public string Extension { get; set; }

    [JsonProperty("ta")]
    public string[] Tags { get; set; }

    [JsonProperty("tags")]
    public string[] WallpaperTags { get; set; }
    /// <summary>
    /// 0是官方提供   1是用户投稿
    /// </summary>
    [JsonProperty("u")]
    public int UserUpload { get; set; }

    [JsonProperty("aid")]
    public int AuthorId { get; set; }

    /// <summary>
    /// 壁纸的上传时间
    /// </summary>
    [JsonProperty("ct")]
    public DateTime CreateTime { get; set; }

    /// <summary>
    /// 浅拷贝一份
    /// </summary>
    /// <returns></returns>
    public object Clone()
    {
        // Arrays such as Tags and WallpaperTags are shared with the copy, so editing their
        // elements changes both objects; reassigning the property on one does not.
        return this.MemberwiseClone();
    }
}
