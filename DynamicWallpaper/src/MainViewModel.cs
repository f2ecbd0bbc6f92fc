/*
 * Exposes the main page's state to data binding, reading most of it straight from the shared
 * App.appSetting object rather than keeping its own copy. The three mode flags are views of the
 * single App.appSetting.slideshowMode value. Setting one of them to true writes that mode and then
 * raises change events for all three and for EmptySlideshow, since any of them may have flipped.
 * IsLoved is worked out on every read from the Starred.txt list in isolated storage, and
 * UpdateLoved only raises its change event so that bindings read it again.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;
using DynamicWallpaper.ViewModels;
using UI = System.Windows.Controls;
using System.Windows.Media;
using System;
using DynamicWallpaper.Common;
using System.IO.IsolatedStorage;

namespace DynamicWallpaper
{
    public class MainViewModel : INotifyPropertyChanged
    {

        /// <summary>
        /// Isolated-storage helper over the application's user store, used by IsLoved to read
        /// Starred.txt.
        /// </summary>
        private IsoStore isoStore;
        

        //Simple Default Constructor
        public MainViewModel()
        {
            isoStore = new IsoStore(IsolatedStorageFile.GetUserStoreForApplication());
        }

        /// <summary>
        /// Returns the shared slideshow collection itself, so additions made elsewhere reach bound
        /// views through the collection's own change events; this class raises nothing for it.
        /// </summary>
        public ObservableCollection<PictureViewModel> Pictures
        {
            get
            {
                return App.appSetting.slideshow;
            }
        }

        public ImageBrush Background
        {
            get
            {
                return App.appSetting.background;
            }
        }

        public Boolean CustomMode
        {
            get
            {
                return App.appSetting.slideshowMode.Equals(App.Mode.Custom);
            }
            set
            {
                //Make sure value is set to true.. value is only passed in when set to true
                if (value)
                {
                    App.appSetting.slideshowMode = App.Mode.Custom;
                    NotifyModeChanged();
                }
            }
        }

        public Boolean MagicMode
        {
            get
            {
                return App.appSetting.slideshowMode.Equals(App.Mode.Magic);
            }
            set
            {
                //Make sure value is set to true.. value is only passed in when set to true
                if (value)
                {
                    App.appSetting.slideshowMode = App.Mode.Magic;
                    NotifyModeChanged();
                }
            }
        }

        public Boolean OOBEMode
        {
            get
            {
                return App.appSetting.slideshowMode.Equals(App.Mode.OOBE);
            }
            set
            {
                //Make sure value is set to true
                if (value)
                {
                    App.appSetting.slideshowMode = App.Mode.OOBE;
                    NotifyModeChanged();
                }
            }
        }

        /// <summary>
        /// All three flags are raised because one stored mode backs them, and EmptySlideshow is
        /// raised too because it depends on CustomMode.
        /// </summary>
        private void NotifyModeChanged()
        {
            NotifyPropertyChanged("OOBEMode");
            NotifyPropertyChanged("MagicMode");
            NotifyPropertyChanged("CustomMode");
            NotifyPropertyChanged("EmptySlideshow");
        }

        public Boolean EmptySlideshow
        {
            get
            {
                // True only in Custom mode with zero pictures; for example, Magic mode with an
                // empty slideshow gives false.
                return (this.CustomMode && this.Pictures.Count == 0);
            }
            set
            {
                // The setter stores nothing; passing true only asks bindings to re-read the
                // computed value, and false is ignored.
                if (value)
                {
                    NotifyPropertyChanged("EmptySlideshow");
                }
            }

        }


        public Boolean IsLoved
        {
            get
            {
                // The file is read again on every get, so the result follows its current contents;
                // the current wallpaper's name must match an entry exactly, because List.Contains
                // compares strings by value.
                List<String> filesInIso = isoStore.ReadFromFile("Starred.txt");
                String curImageName = LocalPictureChooser.GetCurrentWallpaperName();

                return filesInIso.Contains(curImageName);
            }
        }

        public void UpdateLoved()
        {
            NotifyPropertyChanged("IsLoved");
        }


        private string _sampleProperty = "Sample Runtime Property Value";
        public string SampleProperty
        {
            get
            {
                return _sampleProperty;
            }
            set
            {
                if (value != _sampleProperty)
                {
                    _sampleProperty = value;
                    NotifyPropertyChanged("SampleProperty");
                }
            }
        }
        

        public bool IsDataLoaded
        {
            get;
            private set;
        }


        /// <summary>
        /// Only marks the model as loaded; nothing is fetched here.
        /// </summary>
        public void LoadData()
        {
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
