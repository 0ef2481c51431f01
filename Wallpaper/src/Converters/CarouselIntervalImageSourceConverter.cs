/*
 * Maps a carousel interval, given as a whole number of seconds, to the image shown for it in a
 * one-way WPF binding. Only six values are recognised, zero and 1, 5, 10, 30 and 60 minutes, and
 * each loads its own packed application image resource.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Wallpaper.Converters
{
    /// <summary>
    /// 将轮播间隔转换为图片
    /// </summary>
    public class CarouselIntervalImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, non-int values and any int other than the six known intervals fall through to
            // the null return, which leaves the bound image empty.
            if(value != null && value is int)
            {
                int intervalTotalSeconds = (int)value;
                // Zero gets its own image, separate from the timed intervals; the others are
                // matched as minutes times 60, so for example 300 seconds matches the 5 * 60
                // branch.
                if (intervalTotalSeconds == 0)
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Wallpaper;component/Images/暂停轮播@2x.png"));
                else if (intervalTotalSeconds == 1 * 60)
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Wallpaper;component/Images/一分钟@2x.png"));
                else if (intervalTotalSeconds == 5 * 60)
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Wallpaper;component/Images/五分钟@2x.png"));
                else if (intervalTotalSeconds == 10 * 60)
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Wallpaper;component/Images/十分钟@2x.png"));
                else if(intervalTotalSeconds == 30 * 60)
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Wallpaper;component/Images/三十分钟@2x.png"));
                else if (intervalTotalSeconds == 60 * 60)
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Wallpaper;component/Images/六十分钟@2x.png"));
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way binding is supported, so a two-way binding that pushes a value back
            // throws here.
            throw new NotSupportedException();
        }
    }
}
