using System.Windows.Controls;
using Wallpaper.ViewModel;

namespace Wallpaper.Views
{
    /// <summary>
    /// The preview pages load their next wallpapers when their list is scrolled to its end.
    /// </summary>
    static class PreviewPaging
    {
        public static async void LoadMoreAtEnd(ScrollChangedEventArgs e, PreviewBase viewModel)
        {
            var scroller = (ScrollViewer)e.OriginalSource;
            if (viewModel == null || viewModel.IsLoading || viewModel.IsEndOfScroll || scroller.ScrollableHeight <= 0) return;
            if (scroller.VerticalOffset >= scroller.ScrollableHeight)
            {
                await viewModel.AddItemsToWallpapers();
            }
        }
    }
}
