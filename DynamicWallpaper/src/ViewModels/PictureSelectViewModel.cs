/*
 * Lists the pictures of the album held in App.appSetting.selectedAlbum, each as a PictureViewModel
 * with its name and a small thumbnail, for a picture-picking view. LoadData builds that list and
 * sets IsDataLoaded. The Pictures setter raises a change event so that bound views take up a newly
 * assigned list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using Microsoft.Xna.Framework.Media;
using System.Windows;

namespace DynamicWallpaper.ViewModels
{
    public class PictureSelectViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// A collection for PictureViewModel objects.
        /// </summary>
        public ObservableCollection<PictureViewModel> Items { get; private set; }

        private List<PictureViewModel> _pictures;
        public List<PictureViewModel> Pictures
        {
            get
            {
                return _pictures;
            }
            set
            {
                _pictures = value;
                NotifyPropertyChanged("Pictures");
            }
         }

        public PictureSelectViewModel()
        {
            Items = new ObservableCollection<PictureViewModel>();
            Pictures = new List<PictureViewModel>();
        }

        public bool IsDataLoaded
        {
            get;
            private set;
        }

        public void LoadData()
        {
            // A new list replaces the old one on every call and raises the Pictures notification
            // at once; the items are then added to that same List, which sends no per-item events.
            Pictures = new List<PictureViewModel>();
            // With no album selected, the list stays empty and IsDataLoaded still becomes true.
            if (App.appSetting.selectedAlbum != null)
            {
                PictureCollection pc = App.appSetting.selectedAlbum.Pictures;

                foreach (Picture pic in pc)
                {
                    BitmapImage imageView = new BitmapImage();
                    //This sets decode to preview mode
                    imageView.DecodePixelHeight = 100;
                    // At 100 pixels each way, these thumbnails are half the size of the album
                    // covers in AlbumSelectViewModel.
                    imageView.DecodePixelWidth = 100;
                    using (System.IO.Stream imageStream = pic.GetImage())
                        imageView.SetSource(imageStream);

                    Pictures.Add(new PictureViewModel() { Image = imageView, Name = pic.Name });
                }
            }
            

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
