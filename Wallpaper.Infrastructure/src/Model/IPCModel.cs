namespace Wallpaper.Infrastructure.Model
{
    /// <summary>
    /// 进程通讯对象
    /// </summary>
    public class IPCModel
    {
        /// <summary>
        /// 进程ID
        /// </summary>
        public int PID { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }
    }
}
