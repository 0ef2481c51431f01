// Stand-in for Vlc.DotNet.Wpf (not served here), a renderer built on the native libvlc: plain. The
// player keeps its media and its playing state; the video source is a blank frame.
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Vlc.DotNet.Core;

namespace Vlc.DotNet.Wpf
{
    public class VlcVideoSourceProvider : IDisposable
    {
        public VlcVideoSourceProvider(Dispatcher dispatcher)
        {
            VideoSource = dispatcher.Invoke(() =>
            {
                var frame = BitmapSource.Create(1, 1, 96, 96, PixelFormats.Bgra32, null, new byte[4], 4);
                frame.Freeze();
                return frame;
            });
        }

        public VlcMediaPlayer MediaPlayer { get; private set; }

        public ImageSource VideoSource { get; }

        public void CreatePlayer(DirectoryInfo libDirectory, params string[] options)
        {
            MediaPlayer = new VlcMediaPlayer();
        }

        public void Dispose()
        {
            MediaPlayer?.Stop();
        }
    }
}

namespace Vlc.DotNet.Core
{
    public class VlcMediaPlayer
    {
        Uri _media;
        bool _playing;

        public void SetMedia(Uri media)
        {
            _media = media;
            _playing = false;
        }

        public void Play(Uri media)
        {
            SetMedia(media);
            Play();
        }

        public void Play()
        {
            _playing = _media != null;
        }

        public void Stop()
        {
            _playing = false;
        }

        public bool IsPlaying() => _playing;
    }
}
