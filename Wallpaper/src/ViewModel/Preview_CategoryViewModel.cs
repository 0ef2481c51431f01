/*
 * Preview list for one category of one WallpaperType, fetched in steps of oneTimeFreshImageCount.
 * The category name picks the source: "首页" uses the general preview list, "最新" the list ordered by
 * creation time, and any other name is looked up in the category list for the current type.
 * Navigating to the page starts the first load.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Wallpaper.DataSource.Helper;
using GalaSoft.MvvmLight.Command;
using Wallpaper.Infrastructure.Enum;
using Wallpaper.Services;

namespace Wallpaper.ViewModel
{
    public class Preview_CategoryViewModel : PreviewBase
    {
        private string category;

        /// <summary>
        /// 当前分类
        /// </summary>
        public string Category
        {
            get => category;
            set
            {
                // Ordinal comparison: assigning the same name again raises no change notification.
                if (string.Equals(category, value, StringComparison.Ordinal))
                    return;
                category = value;
                RaisePropertyChanged();
            }
        }

        private WallpaperType type;

        /// <summary>
        /// 当前分类的分类类型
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
        public Preview_CategoryViewModel(IFrameNavigationService frameNavigationService) : base(frameNavigationService)
        {
        }

        /// <summary>
        /// Searches only the loaded list and returns null when no GUID matches.
        /// </summary>
        protected override Models.Wallpaper FindWallpaperById(string guid) => Wallpapers.FirstOrDefault(w => w.GUID == guid);
        protected override Task<Models.Wallpaper[]> GetNewWallpaper()
        {
            if(Category=="首页")
            {
                // With 40 items loaded this requests the range 40 to 60.
                return Models.Wallpaper.GetPreviewWallpaperFromInternet(Type, Wallpapers.Count(), Wallpapers.Count() + oneTimeFreshImageCount);
            }else if(Category=="最新")
            {
                return Models.Wallpaper.GetPreviewWallpaperFromInternetByCreateTime(Type, Wallpapers.Count(), Wallpapers.Count() + oneTimeFreshImageCount);
            }
            else
            {
                // Picture types look in Categorys_0 and all other types in Categorys_1, and the
                // position found is reduced by 2, so a category at position 5 is requested as 3.
                var targetIndex = (Type == WallpaperType.Picture ? DataSourceHelper.OssDS.Categorys_0 : DataSourceHelper.OssDS.Categorys_1).IndexOf(category) - 2;
                return Models.Wallpaper.GetPreviewWallpaperFromInternet(Type, targetIndex, Wallpapers.Count(), Wallpapers.Count() + oneTimeFreshImageCount);
            }
        }

        protected override void Navigated()
        {
            base.Navigated();
            // The returned task is not awaited, so Navigated returns while the first batch is
            // still loading.
            AddItemsToWallpapers();
        }
    }
}
