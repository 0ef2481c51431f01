/*
 * Code-behind that loads the XAML and tells the navigation view model when the selected category
 * changes.
 */
using System.Windows.Controls;
using Wallpaper.ViewModel;

namespace Wallpaper.Views
{
    public partial class WallpaperNavigation : UserControl
    {
        public WallpaperNavigation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With a DataContext of any other type, the null-conditional call does nothing.
        /// </summary>
        private void OnCategorySelected(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as WallpaperNavigationViewModel)?.SelectedCategoryChanged();
        }
    }
}
