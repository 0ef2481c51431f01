/*
 * Code-behind that loads the XAML and hands each scroll change to the shared paging helper, which
 * loads more wallpapers at the end.
 */
using System.Windows.Controls;
using Wallpaper.ViewModel;

namespace Wallpaper.Views
{
    public partial class Preview_Search : UserControl
    {
        public Preview_Search()
        {
            InitializeComponent();
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e) => PreviewPaging.LoadMoreAtEnd(e, DataContext as PreviewBase);
    }
}
