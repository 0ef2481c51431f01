/*
 * Holds one photo's data: a key, an album link, raw bytes, a file path and name, a recognition
 * result, pixel size and two status flags. Every setter compares against the stored value and
 * raises PropertyChanged only on a real change. RecognizeSuccess and IsDamageImage carry
 * [NotMapped], which excludes them from the mapped data schema.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Wallpaper.Models
{
    public class PhotoInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public, so outside code can also raise change notifications, for example after changing
        /// the contents of BinaryData in place.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// PhotoInfo数据主键--自增
        /// </summary>
        private int _id;
        /// <summary>
        /// Has a private setter, and no code in this class assigns it.
        /// </summary>
        public int ID
        {
            get => _id;
            private set
            {
                if (_id == value)
                    return;
                _id = value;

                RaisePropertyChanged(nameof(ID));
            }
        }

        /// <summary>
        /// 对应图片集=>AlbumInfo的ID,建立外键
        /// </summary>
        private int _albumID;
        /// <summary>
        /// A plain int holding an album ID. The property itself does no validation.
        /// </summary>
        public int AlbumID
        {
            get => _albumID;
            set
            {
                if (_albumID == value)
                    return;
                _albumID = value;
                RaisePropertyChanged(nameof(AlbumID));
            }
        }

        /// <summary>
        /// 照片的二进制编码
        /// </summary>
        private Byte[] binaryData;
        public Byte[] BinaryData
        {
            get => binaryData;
            set
            {
                // Object.Equals on arrays compares references. Assigning a new array with
                // identical bytes still counts as a change and raises the event.
                if (Equals(binaryData, value))
                    return;
                binaryData = value;
                RaisePropertyChanged(nameof(BinaryData));
            }
        }

        /// <summary>
        /// Set to local time when the object is constructed. The setter is private and unused here,
        /// so the value stays at construction time.
        /// </summary>
        private DateTime _createtime = DateTime.Now;
        public DateTime CreateTime
        {
            get => _createtime;
            private set
            {
                if (DateTime.Equals(_createtime, value))
                    return;
                _createtime = value;
     
                RaisePropertyChanged(nameof(CreateTime));
            }
        }
        
        /// <summary>
        /// 图片的路径
        /// </summary>
        private string filePath;
        public string FilePath
        {
            get => filePath;
            set
            {
                // Ordinal comparison is case-sensitive, so changing "a.jpg" to "A.jpg" raises
                // PropertyChanged.
                if (string.Equals(filePath, value, StringComparison.Ordinal))
                    return;
                filePath = value;
                RaisePropertyChanged(nameof(FilePath));
            }
        }

        /// <summary>
        /// 表示改照片是否被设置为简易详情的图片
        /// </summary>
        private bool _IsScreenHost = false;
        /// <summary>
        /// Starts false. Like the other setters, it notifies only when the value actually flips.
        /// </summary>
        public bool IsScreenHost
        {
            get => _IsScreenHost;
            set
            {
                if (_IsScreenHost == value)
                    return;
                _IsScreenHost = value;
           
                RaisePropertyChanged(nameof(IsScreenHost));
            }
        }

        /// <summary>
        /// 存储文件的名称
        /// </summary>
        private string fileName;
        public string FileName
        {
            get => fileName;
            set
            {
                if (string.Equals(fileName, value, StringComparison.Ordinal))
                    return;
                fileName = value;
                RaisePropertyChanged(nameof(FileName));
            }
        }

        /// <summary>
        /// 表示图片识别结果
        /// </summary>
        private string recognizeContent;
        public string RecognizeContent
        {
            get => recognizeContent;
            set
            {
                if (string.Equals(recognizeContent, value, StringComparison.Ordinal))
                {
                    return;
                }
                recognizeContent = value;
                RaisePropertyChanged(nameof(RecognizeContent));
            }
        }
        /// <summary>
        /// Starts true, so a photo counts as successfully recognized until something sets this to
        /// false.
        /// </summary>
        private bool recognizeSuccess = true;
        /// <summary>
        /// 表示图片是否识别成功
        /// </summary>
        [NotMapped]
        public bool RecognizeSuccess
        {
            get => recognizeSuccess;
            set
            {
                if (recognizeSuccess == value)
                    return;
                recognizeSuccess = value;
            
                RaisePropertyChanged(nameof(RecognizeSuccess));
            }
        }


        /// <summary>
        /// 图片像素宽度
        /// </summary>
        private int _pixelWidth;
        public int PixelWidth
        {
            get => _pixelWidth;
            set
            {
                if (_pixelWidth == value)
                    return;
                _pixelWidth = value;

                RaisePropertyChanged(nameof(PixelWidth));
            }
        }

        /// <summary>
        /// 图片像素高度
        /// </summary>
        private int _pixelHeigh;
        /// <summary>
        /// Height in pixels, the counterpart of PixelWidth, with the property name as spelled.
        /// </summary>
        public int PixelHeigh
        {
            get => _pixelHeigh;
            set
            {
                if (_pixelHeigh == value)
                    return;
                _pixelHeigh = value;

                RaisePropertyChanged(nameof(PixelHeigh));
            }
        }

        /// <summary>
        /// 表示图片是否损坏，无法识别和分析颜色
        /// </summary>
        private bool isDamageImage = false;
        /// <summary>
        /// Starts false. With [NotMapped] it is not part of the mapped schema, so it has to be set
        /// again for each instance.
        /// </summary>
        [NotMapped]
        public bool IsDamageImage
        {
            get => isDamageImage;
            set
            {
                if (isDamageImage == value)
                    return;

                isDamageImage = value;

                RaisePropertyChanged(nameof(IsDamageImage));
            }
        }

    }
}
