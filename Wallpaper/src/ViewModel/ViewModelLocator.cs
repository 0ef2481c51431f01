/*
 * Builds the application's view-model container and exposes its contents as bindable properties.
 * The constructor points the common service locator at the default SimpleIoc container, registers
 * one shared frame navigation service with its page table, then registers every view-model type.
 * The properties afterwards resolve through that locator, so the constructor must have run before
 * any of them is read. Properties that pass a fresh Guid as the key get a new view-model on each
 * read, while keyless ones return the container's single cached instance. Other code reaches this
 * object through Instance, which finds it as the application resource "Locator".
 */
using System;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using Wallpaper.Services;
using System.Windows;
using Wallpaper.Views;
using Wallpaper.Helpers;
using Wallpaper.ViewModels;
using Wallpaper.ViewModels.ViewModels;

namespace Wallpaper.ViewModel
{
    public class ViewModelLocator
    {
        /// <summary>
        /// Each read builds a new Lazy and immediately takes its Value, so the resource lookup runs
        /// on every access; the result is null when no "Locator" resource exists or when that
        /// resource is not of this type.
        /// </summary>
        public static ViewModelLocator Instance => new Lazy<ViewModelLocator>(() =>
            Application.Current.TryFindResource("Locator") as ViewModelLocator).Value;

        public ViewModelLocator()
        {
            // This has to run before any property getter, since every getter goes through
            // ServiceLocator.Current.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // One navigation service object is created here and captured by the factory below, so
            // every resolution of IFrameNavigationService returns this same instance, including
            // the page configuration applied after registration.
            var WallpaperNavigationService = new FrameNavigationService();
            SimpleIoc.Default.Register<IFrameNavigationService>(() => WallpaperNavigationService);
            // Each page view is wrapped in FreshLazy so it is built only when needed; the string
            // argument places the first six keys under "WallpaperTypesNavigation" and the last
            // four under "WallpaperCategoriesNavigation", and only the AnimateWallpaper and
            // Wallpaper entries pass true.
            WallpaperNavigationService.Configure(ConstPageKeys.Detail, new FreshLazy<FrameworkElement>(() => new Detail()), false, "WallpaperTypesNavigation");
            // AnimateWallpaper, Wallpaper and DesktopBeautification all create WallpaperNavigation
            // views, each from its own factory.
            WallpaperNavigationService.Configure(ConstPageKeys.AnimateWallpaper, new FreshLazy<FrameworkElement>(() => new WallpaperNavigation()), true, "WallpaperTypesNavigation");
            WallpaperNavigationService.Configure(ConstPageKeys.Wallpaper, new FreshLazy<FrameworkElement>(() => new WallpaperNavigation()), true, "WallpaperTypesNavigation");
            WallpaperNavigationService.Configure(ConstPageKeys.DesktopBeautification, new FreshLazy<FrameworkElement>(() => new WallpaperNavigation()), false, "WallpaperTypesNavigation");
            WallpaperNavigationService.Configure(ConstPageKeys.MyWallpaper, new FreshLazy<FrameworkElement>(() => new Preview_Mine()), false, "WallpaperTypesNavigation");
            WallpaperNavigationService.Configure(ConstPageKeys.Search, new FreshLazy<FrameworkElement>(() => new Preview_Search()), false, "WallpaperTypesNavigation");
            WallpaperNavigationService.Configure(ConstPageKeys.Preview_Home, new FreshLazy<FrameworkElement>(() => new Preview_HomePage()), false, "WallpaperCategoriesNavigation");
            WallpaperNavigationService.Configure(ConstPageKeys.Preview_Category, new FreshLazy<FrameworkElement>(() => new Preview_Category()), false, "WallpaperCategoriesNavigation");
            WallpaperNavigationService.Configure(ConstPageKeys.Taskbar_Beautification, new FreshLazy<FrameworkElement>(() => new Preview_TaskbarPage()), false, "WallpaperCategoriesNavigation");
            WallpaperNavigationService.Configure(ConstPageKeys.Mouse_Beautification, new FreshLazy<FrameworkElement>(() => new Preview_Mouse()), false, "WallpaperCategoriesNavigation");

            #region 视图模型
            // Registration only records the types; no view-model is constructed until a property
            // below first resolves it.
            SimpleIoc.Default.Register<Preview_MouseVIewModel>();
            SimpleIoc.Default.Register<MainWindowViewModel>();
            SimpleIoc.Default.Register<Preview_HomePageViewModel>();
            SimpleIoc.Default.Register<Preview_MineViewModel>();
            SimpleIoc.Default.Register<Preview_SearchViewModel>();
            SimpleIoc.Default.Register<Preview_CategoryViewModel>();
            SimpleIoc.Default.Register<WallpaperNavigationViewModel>();
            SimpleIoc.Default.Register<DetailViewModel>();
            SimpleIoc.Default.Register<UserFeedBackViewModel>();
            SimpleIoc.Default.Register<LoginViewModel>();
            SimpleIoc.Default.Register<ConfigViewModel>();
            SimpleIoc.Default.Register<CarouselWallpaperViewModel>();
            SimpleIoc.Default.Register<CarouselLimitTipViewModel>();
            SimpleIoc.Default.Register<LockScreenLimitTipViewModel>();
            SimpleIoc.Default.Register<CommonConfirmDialogViewModel>();
            SimpleIoc.Default.Register<Preview_TaskbarPageViewModel>();
            SimpleIoc.Default.Register<BuyVip2ViewModel>();
            SimpleIoc.Default.Register<BuyVip3ViewModel>();
            SimpleIoc.Default.Register<PromotionPopup1ViewModel>();
            SimpleIoc.Default.Register<BeautifyLtemApplicationListViewModel>();
            SimpleIoc.Default.Register<CustomerServiceViewModel>();
            SimpleIoc.Default.Register<TutorialViewModel>();
            SimpleIoc.Default.Register<SubscriptionLimitTipViewModel>();
            SimpleIoc.Default.Register<ComplaintsViewModel>();

            #endregion
        }

        /// <summary>
        /// Keyless resolution returns the one instance SimpleIoc creates on first request and
        /// reuses on every later read.
        /// </summary>
        public TutorialViewModel TutorialViewModel
        {
            get => ServiceLocator.Current.GetInstance<TutorialViewModel>();

        }
        public BeautifyLtemApplicationListViewModel BeautifyLtemApplicationListViewModel
        {
            get => ServiceLocator.Current.GetInstance<BeautifyLtemApplicationListViewModel>();
        }

        public Preview_MouseVIewModel Preview_MouseVIewModel
        {
            get => ServiceLocator.Current.GetInstance<Preview_MouseVIewModel>();
        }

        public Preview_TaskbarPageViewModel Preview_TaskbarPageViewModel
        {
            get => ServiceLocator.Current.GetInstance<Preview_TaskbarPageViewModel>();
        }

        public WallpaperNavigationViewModel WallpaperNavigationViewModel
        {
            // A new Guid key on each call makes SimpleIoc create and cache a separate instance, so
            // every binding that reads this property gets its own WallpaperNavigationViewModel
            // rather than a shared one.
            get => ServiceLocator.Current.GetInstance<WallpaperNavigationViewModel>(Guid.NewGuid().ToString());
        }

        public DetailViewModel DetailViewModel
        {
            // As with the navigation view-model, a fresh key yields a new DetailViewModel on every
            // read.
            get => ServiceLocator.Current.GetInstance<DetailViewModel>(Guid.NewGuid().ToString());
        }

        public MainWindowViewModel MainWindowViewModel => ServiceLocator.Current.GetInstance<MainWindowViewModel>();

        public Preview_HomePageViewModel Preview_HomePageViewModel
        {
            get => ServiceLocator.Current.GetInstance<Preview_HomePageViewModel>(Guid.NewGuid().ToString());
        }

        public Preview_MineViewModel Preview_MineViewModel
        {
            get => ServiceLocator.Current.GetInstance<Preview_MineViewModel>();
        }

        public Preview_SearchViewModel Preview_SearchViewModel
        {
            get => ServiceLocator.Current.GetInstance<Preview_SearchViewModel>();
        }

        public Preview_CategoryViewModel Preview_CategoryViewModel
        {
            get => ServiceLocator.Current.GetInstance<Preview_CategoryViewModel>(Guid.NewGuid().ToString());
        }

        public UserFeedBackViewModel UserFeedBackViewModel
        {
            get => ServiceLocator.Current.GetInstance<UserFeedBackViewModel>(Guid.NewGuid().ToString());
        }

        public LoginViewModel LoginViewModel
        {
            get => ServiceLocator.Current.GetInstance<LoginViewModel>(Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Keyless, so configuration state lives in one shared instance seen by every binding.
        /// </summary>
        public ConfigViewModel ConfigViewModel
        {
            get => ServiceLocator.Current.GetInstance<ConfigViewModel>();
        }

        public CarouselWallpaperViewModel CarouselWallpaperViewModel
        {
            get => ServiceLocator.Current.GetInstance<CarouselWallpaperViewModel>();
        }

        public CarouselLimitTipViewModel CarouselLimitTipViewModel
        {
            get => ServiceLocator.Current.GetInstance<CarouselLimitTipViewModel>();
        }

        public LockScreenLimitTipViewModel LockScreenLimitTipViewModel
        {
            get => ServiceLocator.Current.GetInstance<LockScreenLimitTipViewModel>();
        }

        /// <summary>
        /// Bindings refer to this view-model by the property name CommonConfrimDialogViewModel as
        /// written, not by the type name.
        /// </summary>
        public CommonConfirmDialogViewModel CommonConfrimDialogViewModel
        {
            get => ServiceLocator.Current.GetInstance<CommonConfirmDialogViewModel>();
        }
        /// <summary>
        /// VIP购买方式2模型
        /// </summary>
        public BuyVip2ViewModel BuyVip2ViewModel
        {
            // Both purchase view-models are keyed per read, so each dialog that binds to them
            // starts from a new instance.
            get => ServiceLocator.Current.GetInstance<BuyVip2ViewModel>(Guid.NewGuid().ToString());
        }
        /// <summary>
        /// VIP购买方式3模型
        /// </summary>
        public BuyVip3ViewModel BuyVip3ViewModel
        {
            get => ServiceLocator.Current.GetInstance<BuyVip3ViewModel>(Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Property names here start in lowercase, and XAML bindings must use that exact casing.
        /// </summary>
        public CustomerServiceViewModel customerServiceViewModel =>
            ServiceLocator.Current.GetInstance<CustomerServiceViewModel>(Guid.NewGuid().ToString());

        public PromotionPopup1ViewModel PromotionPopup1ViewModel =>
             ServiceLocator.Current.GetInstance<PromotionPopup1ViewModel>(Guid.NewGuid().ToString());

        /// <summary>
        /// 订阅功能上限提示
        /// </summary>
        public SubscriptionLimitTipViewModel subscriptionLimitTip => ServiceLocator.Current.GetInstance<SubscriptionLimitTipViewModel>();

        /// <summary>
        /// Keyless, so the complaints view-model is shared across every read.
        /// </summary>
        public ComplaintsViewModel complaintsViewModel => ServiceLocator.Current.GetInstance<ComplaintsViewModel>();
    }
}
