/*
 * Response envelope with a success flag, status code, message and time, whose data holds a file's
 * size, URL and MD5.
 */
namespace Wallpaper.DataSource.Model
{
    public class TencentResponseModel
    {
        public bool succ { get; set; }
        public int statusCode { get; set; }
        public string msg { get; set; }
        public TencentResponseDataModel data { get; set; }
        public long time { get; set; }
    }

    public class TencentResponseDataModel {
        public long fileSize { get; set; }
        public string url { get; set; }
        public string md5 { get; set; }
    }
}
