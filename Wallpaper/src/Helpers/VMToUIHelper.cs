using System;
using System.Windows;

namespace Wallpaper.Helpers
{
    /// <summary>
    /// Lets view models ask a view to show something: the carousel list shows a position.
    /// </summary>
    public static class VMToUIHelper
    {
        static Action<int> s_showCarouselListItem;

        public static void RegisterShowCarouselListItemMethod(Action<int> method)
        {
            s_showCarouselListItem = method;
        }

        /// <summary>
        /// Shows that position of the carousel list; nothing before the list has registered.
        /// </summary>
        public static void ShowCarouselListItem(int index)
        {
            var show = s_showCarouselListItem;
            if (show != null) Application.Current.Dispatcher.Invoke(() => show(index));
        }
    }
}
