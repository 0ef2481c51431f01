/*
 * Page keys and a navigation contract: go back, navigate by key, or navigate by key with an
 * Action<T> over a ViewModelBase type for setting values on it. CurrentPageKey is nullable, so
 * there may be no current page.
 */
using GalaSoft.MvvmLight;

namespace Wallpaper.Services
{
    public enum ConstPageKeys
    {
        AnimateWallpaper,
        Wallpaper,
        MyWallpaper,
        Search,
        Detail,
        DesktopBeautification,
        Preview_Home,
        Preview_Category,

        Taskbar_Beautification,

        Mouse_Beautification
    }

    public interface IFrameNavigationService
    {
        ConstPageKeys? CurrentPageKey { get; }

        void GoBack();

        void NavigateTo<T>(ConstPageKeys pageKey, System.Action<T> paramSet) where T : ViewModelBase;

        void NavigateTo(ConstPageKeys pageKey);
    }
}
