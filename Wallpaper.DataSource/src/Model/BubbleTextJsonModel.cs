/*
 * Holds a single bubble text string, serialized under its property name.
 */
namespace Wallpaper.DataSource.Model
{
    public class BubbleTextJsonModel
    {
        public string BubbleText { get; set; }
    }
}
