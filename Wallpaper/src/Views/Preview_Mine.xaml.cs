/*
 * Code-behind for the user's own wallpaper page. It turns the two navigation selections into view
 * model commands and loads more items when the list is scrolled to its end. It also imports a file
 * picked from disk: pictures go to one view model method and every other chosen file to another.
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Wallpaper.ViewModel;
using Wallpaper.ViewModels;

namespace Wallpaper.Views
{
    public partial class Preview_Mine : UserControl
    {
        /// <summary>
        /// Extensions are compared after lowercasing, so ".JPG" counts as a picture; any other
        /// extension, such as ".mp4", goes to CheckWallpaper.
        /// </summary>
        static readonly string[] s_imageExtensions = { ".jpg", ".jpeg", ".png", ".bmp" };

        public Preview_Mine()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A plain cast that expects a Preview_MineViewModel; the scroll handler uses "as" instead,
        /// so any other DataContext only skips paging there.
        /// </summary>
        Preview_MineViewModel ViewModel => (Preview_MineViewModel)DataContext;

        private void OnFirstNavSelected(object sender, SelectionChangedEventArgs e) => ViewModel.SelectedFirstNavCommand.Execute(null);

        private void OnSecondNavSelected(object sender, SelectionChangedEventArgs e) => ViewModel.SelectedSecondNavCommand.Execute(null);

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e) => PreviewPaging.LoadMoreAtEnd(e, DataContext as PreviewBase);

        /// <summary>
        /// A picture or a video from disk goes into the local library.
        /// </summary>
        private void ImportWallpaper(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "壁纸|*.jpg;*.jpeg;*.png;*.bmp;*.mp4;*.avi;*.mkv;*.mov;*.wmv;*.flv" };
            // ShowDialog gives false or null when the dialog is cancelled; only true goes on to
            // the import.
            if (dialog.ShowDialog() != true) return;
            if (s_imageExtensions.Contains(Path.GetExtension(dialog.FileName).ToLowerInvariant()))
                ViewModel.LocalImportStaticWallpaper(dialog.FileName);
            else
                ViewModel.CheckWallpaper(dialog.FileName);
        }
    }
}
