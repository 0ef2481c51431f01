/*
 * Holds the category, wallpaper type and frame navigation service for a taskbar preview page. Each
 * sits behind a setter that raises PropertyChanged only when the value actually changes. The
 * service arrives through the constructor, and navigation handling is left to the base class.
 */
using System;
using Wallpaper.Services;

namespace Wallpaper.ViewModels
{
    public class Preview_TaskbarPageViewModel : NavigateViewModel
    {
        string _category;
        Infrastructure.Enum.WallpaperType _type;
        IFrameNavigationService _frameNavigationService;

        public string Category
        {
            get { return _category; }
            set
            {
                // Ordinal comparison, so any character difference, including case, counts as a
                // change and raises a notification.
                if (string.Equals(_category, value, StringComparison.Ordinal)) return;
                _category = value;
                RaisePropertyChanged();
            }
        }

        public Infrastructure.Enum.WallpaperType Type
        {
            get { return _type; }
            set
            {
                if (_type == value) return;
                _type = value;
                RaisePropertyChanged();
            }
        }

        public IFrameNavigationService frameNavigationService
        {
            get { return _frameNavigationService; }
            set
            {
                if (Equals(_frameNavigationService, value)) return;
                _frameNavigationService = value;
                RaisePropertyChanged();
            }
        }

        public Preview_TaskbarPageViewModel(IFrameNavigationService frameNavigationService)
        {
            this.frameNavigationService = frameNavigationService;
        }

        protected override void Navigated()
        {
            base.Navigated();
        }
    }
}
