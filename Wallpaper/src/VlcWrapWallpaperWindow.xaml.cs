/*
 * Hosts a LibVLC player that loops a local video file without audio as a desktop wallpaper. The
 * player is created when the window loads and disposed when it unloads. ChangedMediaFile plays the
 * file at once if the window is loaded, and otherwise only stores the path for Loaded to use. The
 * video is rescaled once after playback starts. It is rescaled again whenever display settings
 * change, and the window is then also resized to the primary screen's pixel size.
 */
using LibVLCSharp.Shared;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows;
using System.Windows.Interop;
using Wallpaper.Helpers;

namespace Wallpaper
{
    /// <summary>
    /// VlcWrapWallpaperWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VlcWrapWallpaperWindow : Window
    {
        LibVLC _libVLC;
        MediaPlayer _mediaPlayer;

        string videoFilePath;
        public VlcWrapWallpaperWindow()
        {
            InitializeComponent();
            this.Loaded += VlcWrapWallpaperWindow_Loaded;
            this.Unloaded += VlcWrapWallpaperWindow_Unloaded;
            // Display changes arrive through a static system event that is raised independently of
            // whether this window is loaded; the window leaves it when it closes.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged+= SystemEvents_DisplaySettingsChanged;
            this.Closed += (s, e) => Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            Console.WriteLine("SystemEvents_DisplaySettingsChanged");
            // Clearing the flag also lets the next Playing event rescale the video again.
            isResize = false;
            WindowsResolutionAutoAware();
            VideoResolutionAutoAware();
        }

        private void VlcWrapWallpaperWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            _mediaPlayer.Playing -= _mediaPlayer_Playing;
            _libVLC.Dispose();
            _mediaPlayer.Dispose();
            _mediaPlayer = null;
            _libVLC = null;
        }

        private void VlcWrapWallpaperWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Core.Initialize();
            // The options loop the file, allow hardware decoding and drop audio.
            _libVLC = new LibVLC("--input-repeat=100000", "--avcodec-hw=any", "--no-audio");
            _mediaPlayer = new MediaPlayer(_libVLC)
            {
                Fullscreen = true,
                Scale = 0,
            };
                      
            vv.MediaPlayer = _mediaPlayer;
            _mediaPlayer.Playing += _mediaPlayer_Playing;
            
            if (File.Exists(videoFilePath))
            {
                var media = new Media(_libVLC, new Uri(videoFilePath));
                _mediaPlayer.Play(media);
                // The player keeps its own reference to the media.
                media.Dispose();
            }
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            int oldStyle = GetWindowLong(hwnd, GWL_EXSTYLE);
            // WS_EX_TOOLWINDOW keeps the window off the taskbar and out of the Alt+Tab list.
            SetWindowLong(hwnd, GWL_EXSTYLE, oldStyle | WS_EX_TOOLWINDOW);
        }

        [DllImport("user32.dll")]
        static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);

        const int GWL_EXSTYLE = -20;
        const int WS_EX_TOOLWINDOW = 128;

        /// <summary>
        /// This flag is set on the first Playing event, so the scale is computed once per file. It
        /// is cleared on a file change or a display change.
        /// </summary>
        bool isResize = false;
        private void _mediaPlayer_Playing(object sender, EventArgs e)
        {
            if (isResize)
            {
                return;
            }
            isResize = true;

            // LibVLC raises its events on its own threads, so the rescale is marshalled to the UI
            // thread.
            this.Dispatcher.Invoke(() =>
            {
                VideoResolutionAutoAware();
            });
        }

        public void WindowsResolutionAutoAware()
        {
            int scaling = ResolutionHelper.GetDpiForSystem();
            var handle = new WindowInteropHelper(this).Handle;

            // This converts device-independent units to pixels: a 1920-wide screen at 144 DPI
            // gives 1920 * 144 / 96 = 2880.
            int width = (int)SystemParameters.PrimaryScreenWidth * scaling / 96;
            int height = (int)SystemParameters.PrimaryScreenHeight * scaling / 96;
            Console.WriteLine($"Changed Wallpaper Size {width} +  {height}");

            ResolutionHelper.ChangeWindowSize(handle, width, height);
        }

        public void VideoResolutionAutoAware()
        {
            if (_mediaPlayer == null)
                return;

            uint x = 0, y = 0;
            // Reads the width and height of video track 0 into x and y, which ScaleRatio then
            // turns into the player's scale.
            _mediaPlayer.Size(0, ref x, ref y);
            var ratio = ResolutionHelper.ScaleRatio(x, y);

            _mediaPlayer.Scale = (float)ratio;
        }

        public void ChangedMediaFile(string file)
        {            
            isResize = false;
            // Before the window loads there is no player, so only the path is kept, and Loaded
            // plays it.
            if (this.IsLoaded)
                using (var media = new Media(_libVLC, new Uri(file)))
                    _mediaPlayer.Play(media);

            videoFilePath=file;
        }

        public void Pause()
        {
            // Pause and Resume do nothing while no player exists, that is, before load and after
            // unload.
            _mediaPlayer?.SetPause(true);
        }

        public void Resume()
        {
            _mediaPlayer?.Play();
        }
    }
}
