using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using Wallpaper.ViewModels;

namespace Wallpaper.Services
{
    /// <summary>
    /// Shows the configured pages in the named frames: "WallpaperTypesNavigation" of the main window,
    /// and the frames inside the page last shown there (e.g. "WallpaperCategoriesNavigation").
    /// </summary>
    public class FrameNavigationService : IFrameNavigationService
    {
        const string MainFrameName = "WallpaperTypesNavigation";

        class Route
        {
            public FreshLazy<FrameworkElement> Page;
            public bool KeepPage;
            public string FrameName;
        }

        readonly Dictionary<ConstPageKeys, Route> _routes = new Dictionary<ConstPageKeys, Route>();
        (ConstPageKeys Key, FrameworkElement Page)? _shown;
        (ConstPageKeys Key, FrameworkElement Page)? _previous;

        public ConstPageKeys? CurrentPageKey { get; private set; }

        /// <summary>
        /// A route: its page, whether one page is kept for every visit (else each visit builds a new
        /// one), and the frame it is shown in.
        /// </summary>
        public void Configure(ConstPageKeys pageKey, FreshLazy<FrameworkElement> page, bool keepPage, string frameName)
        {
            _routes[pageKey] = new Route { Page = page, KeepPage = keepPage, FrameName = frameName };
        }

        public void NavigateTo(ConstPageKeys pageKey)
        {
            NavigateTo<ViewModelBase>(pageKey, null);
        }

        /// <summary>
        /// The page's own view model gets the parameters when it is of type T, then hears that it is
        /// navigated to; then the page is shown.
        /// </summary>
        public void NavigateTo<T>(ConstPageKeys pageKey, Action<T> paramSet) where T : ViewModelBase
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var route = _routes[pageKey];
                var page = route.KeepPage ? route.Page.Value : route.Page.Fresh();
                if (route.FrameName == MainFrameName)
                {
                    _previous = _shown;
                    _shown = (pageKey, page);
                }
                if (page.DataContext is T viewModel)
                {
                    paramSet?.Invoke(viewModel);
                }
                (page.DataContext as NavigateViewModel)?.RaiseNavigated();
                Show(route.FrameName, page);
                CurrentPageKey = pageKey;
            });
        }

        /// <summary>
        /// The main frame shows the page it showed before the current one again.
        /// </summary>
        public void GoBack()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (_previous == null) return;
                var back = _previous.Value;
                _previous = null;
                _shown = back;
                Show(MainFrameName, back.Page);
                CurrentPageKey = back.Key;
            });
        }

        void Show(string frameName, FrameworkElement page)
        {
            var frame = frameName == MainFrameName
                ? Application.Current.MainWindow?.FindName(frameName) as Frame
                : _shown?.Page.FindName(frameName) as Frame;
            frame?.Navigate(page);
        }
    }
}
