namespace Wallpaper.DataSource.Model
{
    /// <summary>
    /// 壁纸时间模型
    /// </summary>
    public class WallpaperClockModel
    {
        /// <summary>
        /// 壁纸唯一标示
        /// </summary>
        public string WallpaperGuid { get; set; }
        /// <summary>
        /// Clock 宽
        /// </summary>
        public double Width { get; set; }
        /// <summary>
        /// Clock高
        /// </summary>
        public double Height { get; set; }
        /// <summary>
        /// Clock 唯一标识
        /// </summary>
        public string ClockGuid { get; set; }
        /// <summary>
        /// Clock 描述 
        /// </summary>
        public string ClockDesc { get; set; }
        /// <summary>
        /// Clock 名称
        /// </summary>
        public string ClockName { get; set; }
        /// <summary>
        /// 背景透明度
        /// </summary>
        public double BackgroundOpacity { get; set; }
        /// <summary>
        /// 字体颜色 
        /// </summary>
        public string FontColor { get; set; }
        /// <summary>
        /// 12 和 24  小时制式
        /// </summary>
        public bool Is12Hour { get; set; }
        /// <summary>
        /// 秒钟
        /// </summary>
        public bool IsShowSecond { get; set; }
        /// <summary>
        /// 模板尺寸
        /// </summary>
        public string TemplateSize { get; set; }
        /// <summary>
        /// X位置
        /// </summary>
        public int XAngle { get; set; }
        /// <summary>
        /// Y位置
        /// </summary>
        public int YAngle { get; set; }
    }
}
