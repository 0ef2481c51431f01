/*
 * Preview list of search results for Keyword, fetched in steps of oneTimeFreshImageCount with the
 * range taken from the current list size. Setting a different keyword empties the list, so the
 * next fetch starts again from 0. Navigating to the page loads the first batch for the current
 * keyword.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using Wallpaper.Services;

namespace Wallpaper.ViewModel
{
    /// <summary>
    /// 搜索操作，1.找出符合关键词的图片，2.更新至界面
    /// </summary>
    public class Preview_SearchViewModel : PreviewBase
    {
        private string keyword;

        /// <summary>
        /// 搜索关键词
        /// </summary>
        public string Keyword
        {
            get => keyword;
            set
            {
                // Ordinal comparison: assigning the same keyword keeps the current results and
                // clears nothing.
                if (string.Equals(keyword, value, StringComparison.Ordinal))
                    return;
                keyword = value;
                // A new keyword starts a new list, so no earlier hits stay and none of its own are skipped.
                Wallpapers.Clear();
                RaisePropertyChanged();
            }
        }
        public Preview_SearchViewModel(IFrameNavigationService frameNavigationService) : base(frameNavigationService)
        {
        }
        /// <summary>
        /// Searches only the loaded results and returns null when no GUID matches.
        /// </summary>
        protected override Models.Wallpaper FindWallpaperById(string guid) => Wallpapers.FirstOrDefault(w => w.GUID == guid);

        /// <summary>
        /// Right after a keyword change the list is empty, so this requests 0 to 20; after one
        /// batch it requests 20 to 40.
        /// </summary>
        protected override Task<Models.Wallpaper[]> GetNewWallpaper() => Models.Wallpaper.GetPreviewWallpaperFromInternet(Keyword, Wallpapers.Count(), Wallpapers.Count() + oneTimeFreshImageCount);

        protected override void Navigated()
        {
            base.Navigated();
            // Not awaited, so Navigated returns before the first results arrive.
            AddItemsToWallpapers();
        }
    }
}
