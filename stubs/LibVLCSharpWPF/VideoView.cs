// Stand-in for LibVLCSharp.WPF's VideoView (not served here), the window area that libvlc draws the
// video into: plain, it holds the player it is given and hands it the handle of the window that hosts
// the view, so libvlc draws there instead of opening a window of its own.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using LibVLCSharp.Shared;

namespace LibVLCSharp.WPF
{
    public class VideoView : ContentControl
    {
        MediaPlayer _mediaPlayer;

        public VideoView()
        {
            Loaded += (s, e) => HandOnWindow();
        }

        public MediaPlayer MediaPlayer
        {
            get => _mediaPlayer;
            set
            {
                _mediaPlayer = value;
                HandOnWindow();
            }
        }

        void HandOnWindow()
        {
            var window = Window.GetWindow(this);
            if (_mediaPlayer != null && window != null)
            {
                _mediaPlayer.Hwnd = new WindowInteropHelper(window).Handle;
            }
        }
    }
}
