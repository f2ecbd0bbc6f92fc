/*
 * Shows the photo library's albums for picking one. The page binds to the shared album view model
 * and loads its data once, on first load. Tapping an album stores the matching library album in
 * the app settings and opens the picture selection page.
 */
using System;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Media.PhoneExtensions;
using DynamicWallpaper.Common;

namespace DynamicWallpaper
{
    public partial class AlbumSelect : PhoneApplicationPage
    {
        public AlbumSelect()
        {
            InitializeComponent();

            this.DataContext = App.AlbumViewModel;
            // The handler runs every time the page is loaded, including when the user returns to
            // it, and not only once after construction.
            this.Loaded += new RoutedEventHandler(AlbumPage_Loaded);
        }

        // Load data for the ViewModel Items
        private void AlbumPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!App.AlbumViewModel.IsDataLoaded)
            {
                App.AlbumViewModel.LoadData();
            }

            // Clearing the selection lets the user tap the same album again after coming back.
            // Setting -1 raises the selection changed event, which the index check below ignores.
            this.AlbumListBox.SelectedIndex = -1;
        }

        private void Album_Selection_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (this.AlbumListBox.SelectedIndex >= 0)
            {
                // The list box position is used directly as an index into the root album's
                // sub-albums, so the view model must list albums in that same order.
                App.appSetting.selectedAlbum = MediaAccessor.GetRootAlbum().Albums[this.AlbumListBox.SelectedIndex];
                NavigationService.Navigate(new Uri("/PictureSelect.xaml", UriKind.Relative));
            }
        }
    }
}
