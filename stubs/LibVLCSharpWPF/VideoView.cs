// Stand-in for LibVLCSharp.WPF's VideoView (not served here), the window area that libvlc draws the
// video into: plain, it holds the player it is given.
using System.Windows.Controls;
using LibVLCSharp.Shared;

namespace LibVLCSharp.WPF
{
    public class VideoView : ContentControl
    {
        public MediaPlayer MediaPlayer { get; set; }
    }
}
