using System.Windows.Media;
using PropertyChanged;

namespace Wallpaper.Models
{
    /// <summary>
    /// One category label of the subscription carousel, with its picture.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class CarouselLabelsModel
    {
        public string Title { get; set; }

        public bool IsSelect { get; set; }

        public ImageSource BackgroundBrush { get; set; }
    }
}
