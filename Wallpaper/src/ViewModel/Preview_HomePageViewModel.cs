/*
 * Home-page preview for one WallpaperType, split into a slider, a right-side area and a scrolling
 * list that all read from the same ordered source. Items 0 to 5 fill the slider and items 5 to 8
 * the right side; the scrolling list starts after those 8 so nothing repeats. FindWallpaperById
 * searches all three sets, so the detail command works for any item on the page. Navigated starts
 * the front load and the list load together, and both set and clear the shared IsLoading flag.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Wallpaper.Infrastructure.Enum;
using Wallpaper.Services;

namespace Wallpaper.ViewModel
{
    /// <summary>
    /// 首页的预览壁纸逻辑
    /// </summary>
    public class Preview_HomePageViewModel : PreviewBase
    {
        /// <summary>
        /// 滚动条上的壁纸数量
        /// </summary>
        private const int sliderImageCount = 5;

        /// <summary>
        /// 右侧图区的图片数量
        /// </summary>
        private const int rightSideImageCount = 3;
        /// <summary>
        /// 5 slider images plus 3 right-side images gives 8, the offset at which the scrolling list
        /// begins.
        /// </summary>
        private int specialExposeImageCount => sliderImageCount + rightSideImageCount;

        private WallpaperType type;

        /// <summary>
        /// 当前壁纸类型
        /// </summary>
        public WallpaperType Type
        {
            get => type;
            set
            {
                if (type == value)
                    return;
                type = value;
                RaisePropertyChanged();
            }
        }

        private Models.Wallpaper[] sliderWallpaper;

        /// <summary>
        /// 滚动浏览器的壁纸集合
        /// </summary>
        public Models.Wallpaper[] SliderWallpaper
        {
            get => sliderWallpaper;
            set
            {
                if (Equals(sliderWallpaper, value))
                    return;
                sliderWallpaper = value;
                RaisePropertyChanged();
            }
        }


        private string[] sliderWallpaperUri;

        /// <summary>
        /// 滚动浏览器的壁纸地址集合
        /// </summary>
        public string[] SliderWallpaperUri
        {
            get => sliderWallpaperUri;
            set
            {
                if (Equals(sliderWallpaperUri, value))
                    return;
                sliderWallpaperUri = value;
                RaisePropertyChanged();
            }
        }

        private Models.Wallpaper[] rightSideWallpaper;

        /// <summary>
        /// 右侧图区壁纸集合
        /// </summary>
        public Models.Wallpaper[] RightSideWallpaper
        {
            get => rightSideWallpaper;
            set
            {
                if (Equals(rightSideWallpaper, value))
                    return;
                rightSideWallpaper = value;
                RaisePropertyChanged();
            }
        }
        public Preview_HomePageViewModel(IFrameNavigationService frameNavigationService) : base(frameNavigationService)
        {
        }

        /// <summary>
        /// 滚动浏览器以及右侧图片数量，本该属于壁纸集合
        /// 但为了配合滚动条使用，不得不分出，方便子控件的绑定
        /// </summary>
        private async void AddFrontWallpaper()
        {
            // Being async void, this runs without the caller waiting; whichever of this method and
            // AddItemsToWallpapers finishes first clears IsLoading while the other may still be
            // running.
            IsLoading = true;
            var wps = await Models.Wallpaper.GetPreviewWallpaperFromInternet(Type, 0, sliderImageCount);
            // Details are downloaded one after another and all before SliderWallpaper is set, so
            // the slider binding only receives wallpapers whose details are loaded.
            foreach (var w in wps)
                await w.DownloadWallpaperDetail();
            // ToArray yields a new array, so the setter's reference check sees a new value and
            // raises the change.
            SliderWallpaper = wps.ToArray();
            // Requests the range 5 to 8, the three items right after the slider.
            RightSideWallpaper = await Models.Wallpaper.GetPreviewWallpaperFromInternet(Type, sliderImageCount, specialExposeImageCount);
            IsLoading = false;
        }

        /// <summary>
        /// Offset by 8 past the front items: with nothing loaded this requests 8 to 28, and with 20
        /// loaded it requests 28 to 48.
        /// </summary>
        protected override Task<Models.Wallpaper[]> GetNewWallpaper() => Models.Wallpaper.GetPreviewWallpaperFromInternet(Type, Wallpapers.Count() + specialExposeImageCount, Wallpapers.Count() + specialExposeImageCount + oneTimeFreshImageCount);
        /// <summary>
        /// Looks in the list first, then the slider, then the right side; the null-conditional
        /// calls cover the front arrays before AddFrontWallpaper has set them.
        /// </summary>
        protected override Models.Wallpaper FindWallpaperById(string GUID)
        {
            var result = Wallpapers.FirstOrDefault(w => w.GUID == GUID);
            if (result == null)
                result = SliderWallpaper?.FirstOrDefault(w => w.GUID == GUID);
            if (result == null)
                result = RightSideWallpaper?.FirstOrDefault(w => w.GUID == GUID);
            return result;
        }

        protected override void Navigated()
        {
            base.Navigated();
            // Neither call is awaited, so both loads run at the same time.
            AddFrontWallpaper();
            AddItemsToWallpapers();
        }
    }
}
