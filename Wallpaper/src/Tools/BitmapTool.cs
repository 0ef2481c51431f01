/*
 * Converts images between WPF BitmapSource and BitmapImage, GDI+ Bitmap and byte arrays, mostly by
 * encoding into a MemoryStream and decoding it again. Several readers decode at a fixed or capped
 * pixel size with OnLoad caching and then freeze the result, so the stream or file can close and
 * the image can be used across threads. An error thumbnail is built by drawing the loaded mask
 * over a 56 pixel thumbnail on a white GDI+ canvas, which requires InitialBitmapTool to have run
 * first. Other helpers compare leading bytes with known image signatures, read the clipboard and
 * rotate an image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Wallpaper.Tools
{
    public static class BitmapTool
    {
        /// <summary>
        /// Holds the mask that BitmapSourceToThumbnailAddErrorTip draws; it stays null until
        /// InitialBitmapTool assigns it.
        /// </summary>
        public static BitmapSource ErrorMaskBitmap { get; set; }


        /// <summary>
        /// Loads the mask from an application resource through a pack URI; with OnLoad the whole
        /// image is decoded during EndInit, so nothing is read from the resource afterwards.
        /// </summary>
        public static void InitialBitmapTool()
        {
            var bitmapImg = new BitmapImage();

            bitmapImg.BeginInit();
            bitmapImg.UriSource = new System.Uri("pack://application:,,,/Scanner_OCR;component/Image/PhotoRecognize_Thumb_Not_Success_S.png");

            bitmapImg.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImg.EndInit();

            ErrorMaskBitmap = bitmapImg;
        }

        //创建BitmapImage
        public static BitmapImage BitmapSource2BitmapImage(BitmapSource bitmapSource)
        {
            JpegBitmapEncoder encoder = new JpegBitmapEncoder(); //其它编码器

            MemoryStream ms = new MemoryStream(); //临时内存区

            BitmapImage bitmapImage = new BitmapImage(); //最终要存储的图片

            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));

            encoder.Save(ms);

            // Saving leaves the stream at its end, so it is rewound before the BitmapImage reads
            // from it.
            ms.Position = 0;

            bitmapImage.BeginInit();

            // The stream is not disposed and stays as the StreamSource, which is what
            // BitmapImage2Bytes later copies back out as JPEG bytes.
            bitmapImage.StreamSource = ms;

            bitmapImage.EndInit();

            return bitmapImage;
        }

        //从BitmapImage到Byte数组
        public static byte[] BitmapImage2Bytes(BitmapImage bitmapImage)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Copies the image's StreamSource from the start instead of re-encoding, so it
                // needs an image whose stream is still open, such as one from
                // BitmapSource2BitmapImage or ToBitmapImage; an image loaded from a UriSource has
                // no StreamSource.
                Stream stream_Image = bitmapImage.StreamSource;
                stream_Image.Position = 0;
                stream_Image.CopyTo(stream);

                return stream.ToArray();
            }
        }

        //Bitmapsource到Byte数组
        /// <summary>
        /// 把BitmapSource转换为Byte数组
        /// </summary>
        /// <param name="bitmapSource"></param>
        /// <returns></returns>
        public static byte[] BitmapSource2Bytes(BitmapSource bitmapSource)
        {
            // The result is JPEG-encoded whatever the source format, because it is the stream that
            // BitmapSource2BitmapImage filled.
            return BitmapImage2Bytes(BitmapSource2BitmapImage(bitmapSource));
        }

        /// <summary>
        /// 把Byte[]字节数组转换为BitmapImage，读取失败时返回null
        /// </summary>
        /// <param name="photoBytes"></param>
        /// <returns></returns>
        public static BitmapImage Bytes2BitmapImage(byte[] photoBytes)
        {
            BitmapImage bitmap = null;

            // Any exception is swallowed and yields null, including ArgumentNullException from the
            // MemoryStream for null bytes and decode failures for bytes that are not an image.
            try
            {
                using (MemoryStream ms = new MemoryStream(photoBytes))
                {
                    bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.StreamSource = ms;
                    // OnLoad decodes everything during EndInit, which is what lets the using block
                    // dispose the stream right afterwards.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.EndInit();
                }
            }
            catch
            {
                bitmap = null;
            }

            return bitmap;
        }

        /// <summary>
        /// 如何将 BitmapSource 转换为 Bitmap
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static Bitmap ToBitmap(this BitmapSource source)
        {
            using (var ms = new MemoryStream())
            {
                var encoder = new PngBitmapEncoder();
                // Encoding as PNG is lossless and keeps the alpha channel on the way into GDI+.
                encoder.Frames.Add(BitmapFrame.Create(source));
                encoder.Save(ms);
                // GDI+ reads a stream-backed Bitmap lazily, so a copy that owns its pixels is
                // returned before the stream is disposed.
                using (var image = new Bitmap(ms))
                {
                    return new Bitmap(image);
                }
            }
        }

        /// <summary>
        /// 将 Bitmap 转换为 BitmapImage
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static BitmapImage ToBitmapImage(this Bitmap bmp)
        {
            // The stream is left open because, without OnLoad caching, the BitmapImage may still
            // read from it after EndInit; it stays reachable as StreamSource.
            MemoryStream ms = new MemoryStream();
            bmp.Save(ms, ImageFormat.Png);
            ms.Position = 0;
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            bi.StreamSource = ms;
            bi.EndInit();
            return bi;
        }

        /// <summary>
        /// 添加错误遮罩
        /// </summary>
        /// <param name="sourceData"></param>
        /// <returns></returns>
        public static BitmapSource BitmapSourceToThumbnailAddErrorTip(byte[] sourceData)
        {
            // The bytes are decoded at 56 by 56, and ErrorMaskBitmap must already be set by
            // InitialBitmapTool, or the mask conversion has no source.
            var source = ToBitmap(Bytes2ImageThumnail(sourceData));
            var source2 = ToBitmap(ErrorMaskBitmap);

            // The canvas holds both; the 56 pixel thumbnail is drawn at the top left and the mask
            // 15 pixels in, so an example 80 by 80 mask gives a 95 by 95 canvas.
            int w = System.Math.Max(source.Width, source2.Width + 15);
            int h = System.Math.Max(source.Height, source2.Height + 15);
            //先创建一个bitmap
            var target = new System.Drawing.Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            var g = Graphics.FromImage(target);

            //1.制作一个白色底框
            g.FillRectangle(System.Drawing.Brushes.White, new System.Drawing.Rectangle(0, 0, w, h));

            //2.把图绘制在底框的左上角
            g.DrawImage(source, 0, 0, source.Width, source.Height);

            //3.把遮罩绘制在图上
            g.DrawImage(source2, 15, 15, source2.Width, source2.Height);

            //释放资源
            source.Dispose();
            source2.Dispose();
            g.Dispose();
            //输出底框的bitmapsource

            var thumbnail = ToBitmapImage(target);
            target.Dispose();
            return thumbnail;
        }

        /// <summary>
        /// 检测图片的完整性
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static bool IsImageDamage(byte[] bytes)
        {
            // Returns false as soon as the leading bytes match one of the six signatures held in
            // these arrays, and true otherwise; only the start of the data is checked, not the
            // rest of the file. An empty array matches none and counts as damaged, while a null
            // array makes Take throw.
            byte[] bmp = System.Text.Encoding.ASCII.GetBytes("BM");
            byte[] gif = System.Text.Encoding.ASCII.GetBytes("GIF");
            byte[] png = { 137, 80, 78, 71 };
            byte[] tiff1 = { 73, 73, 42 };
            byte[] tiff2 = { 77, 77, 42 };
            byte[] jpg = { 255, 216, 255 };

            // Take stops at the end of the input, so data shorter than a signature gives a shorter
            // sequence that can never match it.
            if (bmp.SequenceEqual(bytes.Take(bmp.Length))) return false;
            if (gif.SequenceEqual(bytes.Take(gif.Length))) return false;
            if (png.SequenceEqual(bytes.Take(png.Length))) return false;
            if (tiff1.SequenceEqual(bytes.Take(tiff1.Length))) return false;
            if (tiff2.SequenceEqual(bytes.Take(tiff2.Length))) return false;
            if (jpg.SequenceEqual(bytes.Take(jpg.Length))) return false;

            return true;
        }

        /// <summary>
        /// 把Byte[]字节数组转换为BitmapSource缩略图
        /// </summary>
        /// <param name="photoBytes"></param>
        /// <returns></returns>
        public static BitmapSource Bytes2ImageThumnail(byte[] photoBytes)
        {
            BitmapImage bitmap = new BitmapImage();

            try
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream(photoBytes))
                {
                    bitmap.BeginInit();
                    bitmap.StreamSource = ms;
                    //不添加如下指令，会导致图片的无法写入等问题
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    // With both width and height set the image is decoded to exactly 56 by 56,
                    // stretched if its aspect ratio differs.
                    bitmap.DecodePixelWidth = 56;
                    bitmap.DecodePixelHeight = 56;
                    bitmap.EndInit();
                    // Freezing makes the decoded image read-only, so it can be used from threads
                    // other than the one that decoded it.
                    bitmap.Freeze();

                    return bitmap;
                }
            }
            catch (NotSupportedException)
            {
                // Only NotSupportedException, raised for data WPF cannot decode, turns into null;
                // other exceptions, such as one for null bytes, reach the caller.
                System.Console.WriteLine("文件无法读取，异常");
                return null;
            }
        }


        /// <summary>
        /// 获取剪贴板中的图片
        /// </summary>
        public static BitmapSource GetClipboardImage()
        {
            if (System.Windows.Clipboard.ContainsImage())
            {
                return Clipboard.GetImage();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取路径图片
        /// </summary>
        /// <param name="path"></param>
        public static BitmapSource ReadImageThumnailFormPath(string path)
        {
            // A null path returns null, while a missing or unreadable file makes File.OpenRead
            // throw to the caller.
            if (path != null)
            {
                BitmapImage bitmap = new BitmapImage();
                using (FileStream file = System.IO.File.OpenRead(path))
                {
                    bitmap.BeginInit();
                    bitmap.StreamSource = file;
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    // Both sizes are set to 100, so the thumbnail is decoded to 100 by 100
                    // whatever the source's aspect ratio, and OnLoad lets the file close when the
                    // using block ends.
                    bitmap.DecodePixelWidth = 100;
                    bitmap.DecodePixelHeight = 100;
                    bitmap.EndInit();
                    bitmap.Freeze();
                }
                return bitmap;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取路径图片
        /// </summary>
        /// <param name="path"></param>
        public static BitmapSource ReadImageFormPath(string path)
        {
            if (path != null)
            {
                BitmapImage bitmap = new BitmapImage();
                using (FileStream file = System.IO.File.OpenRead(path))
                {
                    // The decode size counts only when set before EndInit, so the size is read
                    // from the file's first frame first.
                    var frame = BitmapFrame.Create(file, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
                    bitmap.BeginInit();
                    bitmap.StreamSource = file;
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;

                    //如果图片的长或者宽超过4000就要指定BitMap的Width和Height
                    if (frame.PixelHeight > 4000)
                    {
                        // Each side is capped on its own, and setting only one decode size keeps
                        // the aspect ratio: a 6000 by 3000 image gets only DecodePixelWidth 4000
                        // and decodes at 4000 by 2000, while 5000 by 5000 gets both and decodes at
                        // 4000 by 4000.
                        bitmap.DecodePixelHeight = 4000;
                    }
                    if (frame.PixelWidth > 4000)
                    {
                        bitmap.DecodePixelWidth = 4000;
                    }
                    // Reading the frame's size can move the file position, so it is rewound before
                    // EndInit decodes from the stream.
                    file.Position = 0;
                    bitmap.EndInit();

                    bitmap.Freeze();
                }
                return bitmap;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 旋转图片
        /// </summary>
        public static BitmapSource RotationBitmap(BitmapSource bitmapSource, int angle)
        {
            // TransformedBitmap accepts only rotations by multiples of 90 degrees; for example 90
            // turns a 100 by 50 source into 50 by 100, and bitmapSource itself is left unchanged.
            TransformedBitmap tfBitmap = new TransformedBitmap();
            tfBitmap.BeginInit();
            tfBitmap.Source = bitmapSource;            //设置用于所需转换的位图。
            RotateTransform transform = new RotateTransform(angle);
            tfBitmap.Transform = transform;           //设置作为变换应用到源的旋转。
            tfBitmap.EndInit();
            return tfBitmap;
        }
    }
}
