/*
 * Drives the category sidebar for one wallpaper Type. On the first Navigated call it builds
 * Categories: the data-source list with "首页" and "最新" put in front for non-Beautification types,
 * or a fixed four-entry list for Beautification. It then selects the first entry and marks itself
 * initialised, so later navigations keep the list and the selection. SelectedCategoryChanged,
 * which is not called from this class, turns the selection into a frame navigation to the home
 * page, the category page or a beautification page. Type must be set before Navigated, because it
 * chooses the list.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Linq;
using Wallpaper.DataSource.Helper;
using Wallpaper.Infrastructure.Enum;
using Wallpaper.Models;
using Wallpaper.Services;
using Wallpaper.ViewModels;
using Wallpaper.Views;

namespace Wallpaper.ViewModel
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class WallpaperNavigationViewModel : NavigateViewModel
    {
        /// <summary>
        /// Once set, Navigated leaves Categories and SelectedCategory untouched, even if Type
        /// changes later.
        /// </summary>
        private bool _isInitialized;
        private Infrastructure.Enum.WallpaperType _type;
        private string[] _categories;
        private string _selectedCategory;
        /// <summary>
        /// Nothing in this class assigns this property.
        /// </summary>
        private object _categoryViewModel;
        private IFrameNavigationService frameNavigationService;
       
        public WallpaperNavigationViewModel(IFrameNavigationService frameNavigationService)
        {
            this.frameNavigationService = frameNavigationService;
        }

        private bool IsInitialized
        {
            get => _isInitialized;
            set
            {
                if (_isInitialized == value)
                {
                    return;
                }

                _isInitialized = value;
                RaisePropertyChanged();
            }
        }
        public Infrastructure.Enum.WallpaperType Type
        {
            get => _type;
            set
            {
                if (_type == value)
                {
                    return;
                }

                _type = value;
                RaisePropertyChanged();
            }
        }
        public string[] Categories
        {
            get => _categories;
            set
            {
                // Equals compares array references, so assigning a new array with the same entries
                // still raises PropertyChanged.
                if (Equals(_categories, value))
                {
                    return;
                }

                _categories = value;
                RaisePropertyChanged();
            }
        }
        public string SelectedCategory
        {
            get => _selectedCategory;
            set
            {
                if (string.Equals(_selectedCategory, value, StringComparison.Ordinal))
                {
                    return;
                }

                _selectedCategory = value;
                RaisePropertyChanged();
            }
        }
        public object CategoryViewModel
        {
            get => _categoryViewModel;
            set
            {
                if (Equals(_categoryViewModel, value))
                {
                    return;
                }

                _categoryViewModel = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// For non-Beautification types a null selection does nothing. "首页" opens the home page
        /// only for Video; for Picture, "首页" and "最新" go to the category page with that string as
        /// Category. For Beautification only "任务栏" and "鼠标" navigate, and the other two entries,
        /// including the initially selected first one, match no case.
        /// </summary>
        public void SelectedCategoryChanged()
        {
            if (Type != Infrastructure.Enum.WallpaperType.Beautification)
            {
                if (SelectedCategory != null)
                {
                    if (SelectedCategory == "首页" && Type == Infrastructure.Enum.WallpaperType.Video)
                        NavigateToHome();
                    else
                        NavigateToCategory();
                }
            }
            else
            {
                switch (SelectedCategory)
                {
                    case "任务栏":
                        NavigateToTaskbarBeautification();
                        break;
                    case "鼠标":
                        NavigateToMouseBeautification();
                        break;
                }
            }
        }
        public void NavigateToCategory()
        {
            // The initializer copies Type and SelectedCategory onto the target view model.
            frameNavigationService.NavigateTo<Preview_CategoryViewModel>(ConstPageKeys.Preview_Category, (v) =>
            {
                v.Type = Type;
                v.Category = SelectedCategory;
            });
        }
        public void NavigateToHome()
        {
            frameNavigationService.NavigateTo<Preview_HomePageViewModel>(ConstPageKeys.Preview_Home, (v) =>
            {
                v.Type = Type;
            });
        }
        public void NavigateToNew()
        {
            // This goes to the same page key and sets the same Type as NavigateToHome.
            frameNavigationService.NavigateTo<Preview_HomePageViewModel>(ConstPageKeys.Preview_Home, (v) =>
            {
                v.Type = Type;
            });
        }
        public void NavigateToTaskbarBeautification()
        {
            // The initializer is empty, so no state is passed to the taskbar page.
            frameNavigationService.NavigateTo<Preview_TaskbarPageViewModel>(ConstPageKeys.Taskbar_Beautification, (v) =>
            {
            });
        }
        public void NavigateToMouseBeautification()
        {
            frameNavigationService.NavigateTo<Preview_MouseVIewModel>(ConstPageKeys.Mouse_Beautification, (v) =>
            {
            });
        }
        protected override void Navigated()
        {
            if (Type != Infrastructure.Enum.WallpaperType.Beautification)
            {
                if (!IsInitialized)
                {
                    // Picture uses Categorys_0, and every other non-Beautification type uses
                    // Categorys_1. After the two inserts a source [A, B] becomes [首页, 最新, A, B].
                    var categories = Type == Infrastructure.Enum.WallpaperType.Picture ? DataSourceHelper.OssDS.Categorys_0 : DataSourceHelper.OssDS.Categorys_1;
                    categories.Insert(0, "首页");
                    categories.Insert(1, "最新");
                    Categories = categories.ToArray();
                    // Setting the selection here raises PropertyChanged but does not call
                    // SelectedCategoryChanged, so no navigation starts from this step.
                    SelectedCategory = Categories[0];
                    IsInitialized = true;
                }
            }
            else
            {
                if (!IsInitialized)
                {
                    // This fixed order puts "主题套装" first, so it becomes the initial selection.
                    Categories = new string[] { "主题套装", "鼠标", "任务栏", "小组件" };
                    SelectedCategory = Categories[0];
                    IsInitialized = true;
                }
            }
        }
    }
}
