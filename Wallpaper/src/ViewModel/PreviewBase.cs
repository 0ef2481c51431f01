/*
 * Abstract view-model base for pages that show a growing list of wallpaper previews and let the
 * user open, apply or queue one. Each subclass supplies GetNewWallpaper for the next batch, and
 * AddItemsToWallpapers awaits it, appends only entries whose GUID is not yet listed, and then
 * updates IsLoading, IsEndOfScroll and IsEmpty. The constructor creates the Wallpapers collection
 * and wires three commands that each take a wallpaper GUID string. The detail and carousel
 * commands act on the wallpaper or GUID; the detail command resolves it through FindWallpaperById,
 * which subclasses override.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Wallpaper.Helpers;
using Wallpaper.ViewModels;
using Wallpaper.Services;

namespace Wallpaper.ViewModel
{
    public abstract class PreviewBase : SetWallpaperBase
    {
        #region properties
        /// <summary>
        /// 壁纸集合为空时为true
        /// </summary>
        public bool IsEmpty
        {
            get => isEmpty;
            set
            {
                if (isEmpty == value)
                    return;
                isEmpty = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts true, so the view shows its empty state until the first load finishes;
        /// AddItemsToWallpapers recomputes it after each successful load.
        /// </summary>
        private bool isEmpty = true;

        public RelayCommand<string> SetAsCarouselWallpaperCommand
        {
            get => setAsCarouselWallpaperCommand;
            set
            {
                if (Equals(setAsCarouselWallpaperCommand, value))
                    return;
                setAsCarouselWallpaperCommand = value;
                RaisePropertyChanged();
            }
        }

        private RelayCommand<string> setAsCarouselWallpaperCommand;

        /// <summary>
        /// 一次刷新的图片数量
        /// </summary>
        protected const int oneTimeFreshImageCount = 20;

        private bool isLoading;

        /// <summary>
        /// 在加载过程之中，将此值设置为true
        /// 加载完毕之后将此值设为false
        /// </summary>
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                if (isLoading == value)
                    return;
                isLoading = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Set by AddItemsToWallpapers from the size of each fetched batch: an empty batch sets it
        /// true, and any non-empty batch sets it back to false.
        /// </summary>
        private bool isEndOfScroll;

        /// <summary>
        /// 当触底式，判断是否已经记载至最后一页
        /// 若为true，则不再请求该数据
        /// </summary>
        public bool IsEndOfScroll
        {
            get => isEndOfScroll;
            set
            {
                if (isEndOfScroll == value)
                    return;
                isEndOfScroll = value;
                RaisePropertyChanged();
            }
        }

        private bool isDownloaingWallpaper;

        /// <summary>
        /// 当视图的壁纸正在下载壁纸时，该属性为true
        /// 下载完毕后为false
        /// </summary>
        public bool IsDownloaingWallpaper
        {
            get => isDownloaingWallpaper;
            set
            {
                if (isDownloaingWallpaper == value)
                    return;
                isDownloaingWallpaper = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Subclasses use this collection's count as the start of the next request range, so its
        /// size decides which items are fetched next.
        /// </summary>
        private ObservableCollection<Models.Wallpaper> wallpapers;

        /// <summary>
        /// 预览壁纸集合
        /// 这个属性是几乎所有的数据绑定的源
        /// </summary>
        public ObservableCollection<Models.Wallpaper> Wallpapers
        {
            get => wallpapers;
            set
            {
                if (Equals(wallpapers, value))
                    return;
                wallpapers = value;
                RaisePropertyChanged();
            }
        }

        protected IFrameNavigationService frameNavigationService;
        private RelayCommand<string> showWallpaperDetailCommand;

        public RelayCommand<string> ShowWallpaperDetailCommand
        {
            get => showWallpaperDetailCommand;
            set
            {
                if (Equals(showWallpaperDetailCommand, value))
                    return;
                showWallpaperDetailCommand = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region abstract
        /// <summary>
        /// Implementations return the next batch, computed from the current Wallpapers count, so a
        /// call made before the previous batch was added asks for the same range again.
        /// </summary>
        protected abstract Task<Models.Wallpaper[]> GetNewWallpaper();
        #endregion

        public PreviewBase(IFrameNavigationService frameNavigationService)
        {
            this.frameNavigationService = frameNavigationService;
            // Created before any load, because every GetNewWallpaper implementation reads
            // Wallpapers.Count.
            Wallpapers = new ObservableCollection<Models.Wallpaper>();
            SetAsWallpaperCommand = new RelayCommand<string>(SetAsWallpaperCommandHandler);
            ShowWallpaperDetailCommand = new RelayCommand<string>(ShowWallpaperDetailCommandHandler);
            SetAsCarouselWallpaperCommand = new RelayCommand<string>(SetAsCarouselWallpaper);
        }

        /// <summary>
        /// An unknown GUID does nothing: no navigation and no view report.
        /// </summary>
        public void ShowWallpaperDetailCommandHandler(string GUID)
        {
            var clickWP = FindWallpaperById(GUID);
            if (clickWP != null)
            {
                // The callback hands the clicked wallpaper to the DetailViewModel that the
                // navigation service supplies for the detail page.
                frameNavigationService.NavigateTo(ConstPageKeys.Detail, (DetailViewModel v) =>
                {
                    v.Wallpaper = clickWP;
                });
                AnalysisReportHelper.Report_WallpaperView(clickWP);
            }
        }

        /// <summary>
        /// 向界面添加item
        /// </summary>
        /// <returns>添加的个数量</returns>
        public async Task<int> AddItemsToWallpapers()
        {
            // Raised before the await so the view can show loading while the subclass fetch runs;
            // a failed fetch re-throws to the caller after clearing it.
            IsLoading = true;
            Models.Wallpaper[] newResources;
            try
            {
                newResources = await GetNewWallpaper();
            }
            catch
            {
                // A failed fetch ends the loading state, so a later scroll can load again.
                IsLoading = false;
                throw;
            }
            // An empty batch marks the end of the list, and a later non-empty one clears that mark
            // again.
            if (newResources.Length == 0)
                IsEndOfScroll = true;
            else
                IsEndOfScroll = false;
            // Each item is checked by GUID against the whole list, so items already shown are
            // skipped, and so is a second copy within the same batch because the first copy was
            // already added.
            foreach (var wallpaper in newResources)
            {
                if (!Wallpapers.Any(v => v.GUID == wallpaper.GUID))
                    Wallpapers.Add(wallpaper);
            }
            IsLoading = false;
            IsEmpty = Wallpapers.Count == 0;
            // Returns the number fetched, not the number added: a batch of 20 with 3 already
            // listed adds 17 but returns 20.
            return newResources.Length;
        }

        /// <summary>
        /// Gets the carousel view-model from the application resource "Locator"; when the
        /// configured carousel type is not "Customization" it first shows gdList, collapses gdList2
        /// and runs ChangeCarouselModeCommand with "0", and in every case it then adds the GUID to
        /// the carousel.
        /// </summary>
        private void SetAsCarouselWallpaper(string guid)
        {
            var vml = Application.Current.Resources["Locator"] as ViewModelLocator;
            if (ConfigHelper.Instance.CarouselType != "Customization")
            {
                vml.CarouselWallpaperViewModel.UserControl.gdList2.Visibility = Visibility.Collapsed;
                vml.CarouselWallpaperViewModel.UserControl.gdList.Visibility = Visibility.Visible;
                vml.CarouselWallpaperViewModel.ChangeCarouselModeCommand.Execute("0");
            }
            vml.CarouselWallpaperViewModel.AddWallpaperCommand.Execute(guid);
        }
    }
}
