/*
 * Scales the image at srcPath to fill a width x height bitmap without distortion, centres it so
 * the overflow is cut equally from both sides, and saves the result to dstPath as JPEG.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Wallpaper.Helper
{
    public static class ImageHelper
    {
        /// <summary>
        /// Writes the image scaled to cover width x height, centred and cropped, as a JPEG.
        /// </summary>
        public static void ResizeResolution(string srcPath, string dstPath, int width, int height)
        {
            using (var source = Image.FromFile(srcPath))
            using (var target = new Bitmap(width, height))
            using (var graphics = Graphics.FromImage(target))
            {
                // The larger of the two ratios is used, so both sides reach at least the target
                // size. For example, a 1000x500 source and a 2000x1500 target give max(2, 3) = 3.
                var scale = Math.Max((double)width / source.Width, (double)height / source.Height);
                // Rounding up keeps the drawn size from falling a pixel short of the target.
                var drawWidth = (int)Math.Ceiling(source.Width * scale);
                var drawHeight = (int)Math.Ceiling(source.Height * scale);
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // Negative offsets crop the image. In the 3000x1500 example, x = (2000 - 3000) / 2
                // = -500, so 500 px are cut from each side.
                graphics.DrawImage(source, (width - drawWidth) / 2, (height - drawHeight) / 2, drawWidth, drawHeight);
                target.Save(dstPath, ImageFormat.Jpeg);
            }
        }
    }
}
