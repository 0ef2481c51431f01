/*
 * Plays a list of wallpaper videos through a VLC player that renders into a template image, and
 * steps through them on a timer or with arrow buttons. Three readiness flags gate the first
 * playback: template applied, player created and Wallpapers set. The places that set them,
 * OnApplyTemplate, MediaElementInitial and OnWallpaperChanged, each call TryLoadWallpaperToPlayer,
 * so item 0 starts once the last of them arrives, in whatever order they come. The timer and
 * buttons only change SelectedWallpaperIndex. The video itself is switched from the page list's
 * SelectionChanged handler, and only after the first video reports playing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using HandyControl.Interactivity;
using HandyControl.Tools.Extension;
using Vlc.DotNet.Wpf;
using Wallpaper.Models;

namespace Wallpaper.Controls
{
    public class WallpaperCarousel : System.Windows.Controls.Control
    {
        public WallpaperCarousel()
        {
            Loaded += WallpaperCarousel_Loaded;
            Unloaded += WallpaperCarousel_Unloaded;
        }

        /// <summary>
        /// A later Loaded builds a fresh timer through StartTimer. MediaElementInitial then skips
        /// player creation, because isMediaElementInitialized stays true.
        /// </summary>
        private void WallpaperCarousel_Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= WallpaperCarousel_Loaded;
            _updateTimer.Stop();
            _updateTimer = null;
        }

        private void WallpaperCarousel_Loaded(object sender, RoutedEventArgs e)
        {
            MediaElementInitial();
            StartTimer();
        }

        /// <summary>
        /// Disposes the VLC provider only if MediaElementInitial created it.
        /// </summary>
        ~WallpaperCarousel()
        {
            sourceProvider?.Dispose();
        }

        #region Element Names

        /// <summary>
        /// OnApplyTemplate casts these parts with "as" and then calls AddHandler on them, so the
        /// template must supply the list box and both buttons or a NullReferenceException follows.
        /// The two images are used later by the player logic.
        /// </summary>
        private const string ElementListPage = "PART_ListPage";
        private const string ElementMediaElement = "PART_MediaElement";
        private const string ElementLeftButton = "PART_LeftButton";
        private const string ElementRightButton = "PART_RightButton";
        private const string ElementImgView = "PART_VideoImage";
        private const string ElementImgBackgroundView = "PART_BackgroundImage";

        #endregion

        #region Fields

        private Button _leftButton;
        private Button _rightButton;
        private ListBox _ListBoxPage;
        private Image _videoImage;
        private Image _backgroundImage;
        private System.Windows.Threading.DispatcherTimer _updateTimer;

        #endregion

        #region State Bools
        private bool isTemplateApplyed;

        /// <summary>
        /// isMediaElementLoaded becomes true only after a first video reports playing.
        /// isWallpaperSwiping blocks a new switch while one is still waiting for playback.
        /// </summary>
        private bool isMediaElementInitialized;

        private bool isWallpaperInitialized;

        private bool isMediaElementLoaded;

        private bool isTimerStarted;

        private volatile bool isWallpaperSwiping;
        #endregion

        #region CanSwitch

        /// <summary>
        /// Switching needs everything loading needs, plus the first video already playing and no
        /// switch in progress.
        /// </summary>
        private bool CanSwitchVideo
        {
            get { return isTemplateApplyed && isMediaElementInitialized && isWallpaperInitialized && isMediaElementLoaded && !isWallpaperSwiping; }
        }

        private bool CanLoadWallpaperToPlayer
        {
            get { return isTemplateApplyed && isMediaElementInitialized && isWallpaperInitialized; }
        }

        #endregion

        #region Wallpapers Property

        /// <summary>
        /// Only non-null values mark the wallpapers ready. Setting the property back to null leaves
        /// the flag true.
        /// </summary>
        public static readonly DependencyProperty WallpapersProperty = DependencyProperty.Register("Wallpapers", typeof(System.Collections.Generic.IEnumerable<Wallpaper.Models.Wallpaper>), typeof(WallpaperCarousel), new PropertyMetadata(null, OnWallpaperChanged));

        public System.Collections.Generic.IEnumerable<Wallpaper.Models.Wallpaper> Wallpapers
        {
            get
            {
                return (System.Collections.Generic.IEnumerable<Wallpaper.Models.Wallpaper>)GetValue(WallpapersProperty);
            }
            set
            {
                SetValue(WallpapersProperty, value);
            }
        }

        private static void OnWallpaperChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Replacing a non-null list calls the loader again, which restarts item 0 once the
            // other flags are set.
            if (e.NewValue != null)
            {
                (d as WallpaperCarousel).isWallpaperInitialized = true;
                (d as WallpaperCarousel).TryLoadWallpaperToPlayer();
            }
        }

        #endregion
        
        #region Interval Property

        /// <summary>
        /// The two-second default is read only in StartTimer, so a later change takes effect only
        /// when a new timer starts on the next Loaded.
        /// </summary>
        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register("Interval", typeof(TimeSpan), typeof(WallpaperCarousel), new PropertyMetadata(TimeSpan.FromSeconds(2d)));

        public TimeSpan Interval
        {
            get
            {
                return (TimeSpan)GetValue(IntervalProperty);
            }
            set
            {
                SetValue(IntervalProperty, value);
            }
        }
        #endregion

        #region SelectedWallpaperIndex Property

        /// <summary>
        /// Nothing reacts to a change of this value in this class. AddIndex and MinusIndex keep it
        /// inside 0 to Count - 1.
        /// </summary>
        public static readonly DependencyProperty SelectedWallpaperIndexProperty = DependencyProperty.Register("SelectedWallpaperIndex", typeof(int), typeof(WallpaperCarousel), new PropertyMetadata(0));

        public int SelectedWallpaperIndex
        {
            get
            {
                return (int)GetValue(SelectedWallpaperIndexProperty);
            }
            set
            {
                SetValue(SelectedWallpaperIndexProperty, value);
            }
        }

        #endregion
        

        #region Player


        private Vlc.DotNet.Wpf.VlcVideoSourceProvider sourceProvider;
        private int _pageIndex = -1;

        #endregion

        #region Events

        private void ButtonPrev_OnClick(object sender, RoutedEventArgs e)
        {
            MinusIndex();
        }

        private void ButtonNext_OnClick(object sender, RoutedEventArgs e)
        {
            AddIndex();
        }

        private void ListBoxPage_SelectionChanged(object sender, RoutedEventArgs e)
        {
            SwitchVideoToSelectedIndex();
        }
        #endregion

        #region Override Functions

        /// <summary>
        /// Fetches the named parts, wires their events and marks the template applied, then tries
        /// to start playback in case the other two flags are already set.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _ListBoxPage = GetTemplateChild(ElementListPage) as ListBox;
            _leftButton = GetTemplateChild(ElementLeftButton) as Button;
            _rightButton = GetTemplateChild(ElementRightButton) as Button;
            _videoImage = GetTemplateChild(ElementImgView) as Image;
            _backgroundImage = GetTemplateChild(ElementImgBackgroundView) as Image;
            _ListBoxPage.AddHandler(Selector.SelectionChangedEvent, new RoutedEventHandler(ListBoxPage_SelectionChanged));
            _leftButton.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ButtonPrev_OnClick));
            _rightButton.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ButtonNext_OnClick));
            isTemplateApplyed = true;
            TryLoadWallpaperToPlayer();
        }

        #endregion

        #region Initialization

        private async void MediaElementInitial()
        {
            // Creating the provider and loading the libvlc files from libvlc/win-x86 beside the
            // entry assembly run on the thread pool. The code after the await runs back on the
            // calling context, normally the UI thread. The player is created with audio off and
            // the input repeated ten times.
            await Task.Run(() =>
            {
                if (!isMediaElementInitialized)
                {
                    var loc = new FileInfo(Assembly.GetEntryAssembly().Location).DirectoryName;
                    var libDirectory = new DirectoryInfo(System.IO.Path.Combine(loc, "libvlc", "win-x86"));

                    sourceProvider = new VlcVideoSourceProvider(this.Dispatcher);
                    sourceProvider.CreatePlayer(libDirectory, "--no-audio", "--input-repeat=10");
                    isMediaElementInitialized = true;
                }
            });
            // Binding Image.Source to the provider's VideoSource makes each decoded frame appear
            // in the template image.
            _videoImage.SetBinding(Image.SourceProperty, new Binding { Path = new PropertyPath("VideoSource"), Source = sourceProvider });
            TryLoadWallpaperToPlayer();
        }

        private void StartTimer()
        {
            _updateTimer = new System.Windows.Threading.DispatcherTimer() { Interval = Interval };
            _updateTimer.Tick += UpdateTimer_Tick;
            _updateTimer.Start();
        }
        #endregion

        #region Image Carousel Logics
        
        private void UpdateTimer_Tick(object sender, EventArgs e)
        {
            // Hovering over the control pauses the automatic rotation. The arrow buttons still
            // work.
            if (this.IsMouseOver) return;
            AddIndex();
        }

        private void AddIndex()
        {
            if (Wallpapers == null || Wallpapers.Count() == 0) return;
            // With 5 wallpapers, index 4 gives (4 + 1) % 5 = 0, wrapping to the first.
            int target = (SelectedWallpaperIndex + 1) % Wallpapers.Count();
            SetValue(SelectedWallpaperIndexProperty, target);
        }

        private void MinusIndex()
        {
            if (Wallpapers == null || Wallpapers.Count() == 0) return;

            // With 5 wallpapers, index 0 (or any negative index) becomes 4, wrapping to the last.
            if (SelectedWallpaperIndex <= 0)
            {
                int target = Wallpapers.Count() - 1;
                SetValue(SelectedWallpaperIndexProperty, target);
            }
            else
            {
                int target = SelectedWallpaperIndex - 1;
                SetValue(SelectedWallpaperIndexProperty, target);
            }
        }
        #endregion

        #region Player Logics
        /// <summary>
        /// After starting playback, it polls IsPlaying every 100 ms. It then sets
        /// isMediaElementLoaded, which is what allows switching.
        /// </summary>
        private async void TryLoadWallpaperToPlayer()
        {
            // An empty list has no item 0 to play, so it loads nothing.
            if (CanLoadWallpaperToPlayer && Wallpapers.Any())
            {
                // It always plays item 0, whatever SelectedWallpaperIndex holds. Detail must form
                // a valid absolute URI, or the Uri constructor throws.
                var targetPath = Wallpapers.ToArray()[0].Detail;
                sourceProvider.MediaPlayer.Play(new Uri(targetPath));
                while (!(sourceProvider.MediaPlayer.IsPlaying()))
                {
                    await Task.Delay(100);
                }
                isMediaElementLoaded = true;
            }
        }

        /// <summary>
        /// Claims the swipe flag first. A call made while a switch is pending returns at once, and
        /// that selection is not played.
        /// </summary>
        public async void SwitchVideoToSelectedIndex()
        {
            if (CanSwitchVideo) isWallpaperSwiping = true;
            else return;
            // A copy of the current frame is placed on the background image and the video image is
            // hidden, so the old frame stays on screen until the new video plays.
            _backgroundImage.Source = sourceProvider.VideoSource.Clone();
            _videoImage.Hide();
            // SelectedWallpaperIndex is used directly as an array index, so it must lie in 0 to
            // Count - 1.
            var targetPath = Wallpapers.ToArray()[SelectedWallpaperIndex].Detail;
            sourceProvider.MediaPlayer.SetMedia(new Uri(targetPath));
            sourceProvider.MediaPlayer.Play();
            while (!(sourceProvider.MediaPlayer.IsPlaying()))
            {
                await Task.Delay(100);
            }
            _videoImage.Show();
            // Clearing the flag only after the new video reports playing serializes switches.
            isWallpaperSwiping = false;
        }
        #endregion
    }
}
