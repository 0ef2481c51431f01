namespace Wallpaper
{
    /// <summary>
    /// One entry of the tool's image list: the name shown and the local path or URL it stands for.
    /// </summary>
    public class FileView
    {
        public string Name { get; set; }

        public string FullName { get; set; }
    }
}
