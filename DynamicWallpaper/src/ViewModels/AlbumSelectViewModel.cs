/*
 * Builds the list of albums under the root picture album from MediaAccessor for an album-picking
 * view, one PictureViewModel per album carrying its name and a small cover thumbnail. LoadData
 * does all the work and sets IsDataLoaded when it is done. The constructor only creates the empty
 * Items collection, whose change events let bound lists show albums as they are added.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Microsoft.Xna.Framework.Media;
using DynamicWallpaper.Common;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows;

namespace DynamicWallpaper.ViewModels
{
    public class AlbumSelectViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// A collection for PictureViewModel objects.
        /// </summary>
        public ObservableCollection<PictureViewModel> Items { get; private set; }

        public bool IsDataLoaded
        {
            get;
            private set;
        }

        public AlbumSelectViewModel()
        {
            Items = new ObservableCollection<PictureViewModel>();
        }

        /// <summary>
        /// Items is not cleared first, so each call appends every album again.
        /// </summary>
        public void LoadData()
        {
            PictureAlbumCollection albumCollection = MediaAccessor.GetRootAlbum().Albums;
            
            foreach(PictureAlbum album in albumCollection)
            {
                // The cover is the album's last picture, at index Count - 1; for example, an album
                // of 5 pictures shows Pictures[4].
                BitmapImage imageView = new BitmapImage();
                //This sets decode to preview mode
                imageView.DecodePixelHeight = 200;
                imageView.DecodePixelWidth = 200;

                //Set default image if album is empty
                if(album.Pictures.Count > 0)
                    using (Stream imageStream = album.Pictures[album.Pictures.Count - 1].GetImage())
                        imageView.SetSource(imageStream);
                else
                {
                    // Albums with no pictures use the DefaultAlbum.jpg resource bundled with the
                    // app instead.
                    Uri resourceUri = new Uri("DefaultAlbum.jpg", UriKind.Relative);
                    using (Stream imageStream = Application.GetResourceStream(resourceUri).Stream)
                        imageView.SetSource(imageStream);
                }

                Items.Add(new PictureViewModel() { Name = album.Name, Image = imageView});
            }

            // Set after the loop, even when there are no albums at all.
            IsDataLoaded = true;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        // Used to notify Silverlight that a property has changed.
        private void NotifyPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
