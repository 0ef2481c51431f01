/*
 * Base view model whose public RaiseNavigated forwards to an overridable Navigated hook.
 */
using GalaSoft.MvvmLight;

namespace Wallpaper.ViewModels
{
    public class NavigateViewModel : ViewModelBase
    {
        protected virtual void Navigated()
        {

        }

        public void RaiseNavigated()
        {
            Navigated();
        }
    }
}
