/*
 * Supplies the text for the settings page's two pickers: the slideshow modes and the
 * wallpaper-change frequencies. The constructor creates empty collections, and LoadData fills
 * them. The Settings page turns a picker's selected index into a setting, so the order of the
 * entries here is part of that mapping.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace DynamicWallpaper.ViewModels
{
    public class SettingsViewModel : INotifyPropertyChanged
    {
        public SettingsViewModel()
        {
            this.Modes = new ObservableCollection<String>();
            this.Frequencies = new ObservableCollection<String>();
        }

        public bool IsDataLoaded
        {
            get;
            private set;
        }


        private ObservableCollection<String> _modes;

        public ObservableCollection<String> Modes
        {
            get
            {
                return _modes;
            }
            set
            {
                // Only a new collection instance raises PropertyChanged; changes to the contents
                // are reported by the ObservableCollection itself.
                if (value != _modes)
                {
                    _modes = value;
                    NotifyPropertyChanged("Modes");
                }
            }
        }

        private ObservableCollection<String> _frequencies;

        public ObservableCollection<String> Frequencies
        {
            get
            {
                return _frequencies;
            }
            set
            {
                if (value != _frequencies)
                {
                    _frequencies = value;
                    NotifyPropertyChanged("Frequencies");
                }
            }
        }

        /// <summary>
        /// Appends without clearing, so the entries double if it is called twice; IsDataLoaded lets
        /// callers skip a second call.
        /// </summary>
        public void LoadData()
        {
            this.Modes.Add("Custom Slideshow");
            this.Modes.Add("Magic Slideshow");

            // These five entries map by index to 0.5, 2, 4, 8 and 24 hours in Settings.
            this.Frequencies.Add("30 minutes");
            this.Frequencies.Add("2 hours");
            this.Frequencies.Add("4 hours");
            this.Frequencies.Add("8 hours");
            this.Frequencies.Add("1 day");

            this.IsDataLoaded = true;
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
