/*
 * Backs the settings page, which picks the slideshow mode and how often the wallpaper changes, and
 * can clear stored lists or reset the app. On load it fills the shared SettingsViewModel lists
 * once and sets the pickers from App.appSetting and WallpaperFrequency.txt. Choosing a frequency
 * only updates a field. The mode and the frequency are written to isolated storage when the user
 * leaves the page, but the mode is not saved while the app is in OOBE mode.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Controls;
using DynamicWallpaper.ViewModels;
using DynamicWallpaper.Common;

namespace DynamicWallpaper
{
    public partial class Settings : PhoneApplicationPage
    {
        private IsoStore isoStore = new IsoStore(IsolatedStorageFile.GetUserStoreForApplication());

        /// <summary>
        /// Default value in hours 
        /// </summary>
        private double wallpaperFrequency = 2; //2 hours

        public Settings()
        {
            InitializeComponent();
            DataContext = App.SettingsViewModel;
            Loaded += new RoutedEventHandler(SettingsPage_Loaded);
        }

        private void SettingsPage_Loaded(object sender, RoutedEventArgs e)
        {
            // LoadData appends to the picker lists, so this guard keeps repeat visits from listing
            // each entry twice.
            if(!App.SettingsViewModel.IsDataLoaded)
            {
                App.SettingsViewModel.LoadData();
            }
            SelectCurrentMode();
            SelectCurrentFrequency();
        }

        private void SelectCurrentMode()
        {
            // Magic and OOBE both show index 1, Magic Slideshow, because the picker offers only
            // two entries.
            if (App.appSetting.slideshowMode == App.Mode.Custom)
                Mode_Picker.SelectedIndex = 0;
            else
                Mode_Picker.SelectedIndex = 1;
        }

        private void SelectCurrentFrequency()
        {
            // The first line holds the hours as written by double.ToString in the invariant culture,
            // so 0.5 is stored as "0.5" and 2 as "2".
            List<String> fileContent = isoStore.ReadFromFile("WallpaperFrequency.txt");
            if(fileContent.Count > 0)
            {
                switch (fileContent[0])
                {
                    case "0.5":
                        Frequency_Picker.SelectedIndex = 0;
                        break;
                    case "2":
                        Frequency_Picker.SelectedIndex = 1;
                        break;
                    case "4":
                        Frequency_Picker.SelectedIndex = 2;
                        break;
                    case "8":
                        Frequency_Picker.SelectedIndex = 3;
                        break;
                    case "24":
                        Frequency_Picker.SelectedIndex = 4;
                        break;
                    default:
                        // An unknown value shows "2 hours", matching the field default.
                        Frequency_Picker.SelectedIndex = 1;
                        break;
                }
            }
            else
            {
                // A missing or empty file also falls back to 2 hours.
                Frequency_Picker.SelectedIndex = 1;
            }
            
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            // In OOBE mode the mode picker's choice is neither applied nor saved to
            // SlideshowMode.txt.
            if(!App.ViewModel.OOBEMode)
            {
                String modeString;
                // Index 0 is Custom Slideshow and index 1 is Magic Slideshow, matching the order
                // in SettingsViewModel.LoadData.
                if (Mode_Picker.SelectedIndex == 0)
                {
                    modeString = "custom";
                    App.ViewModel.CustomMode = true;
                }
                else
                {
                    modeString = "magic";
                    App.ViewModel.MagicMode = true;
                }
                isoStore.WriteText(modeString, "SlideshowMode.txt");
            }
            // Saved on every exit, even in OOBE mode; for example, choosing 1 day stores "24",
            // which SelectCurrentFrequency later maps back to index 4.
            isoStore.WriteText(this.wallpaperFrequency.ToString(System.Globalization.CultureInfo.InvariantCulture), "WallpaperFrequency.txt");
        }

        private void Clear_Disliked_Handler(object sender, RoutedEventArgs e)
        {
            isoStore.DeleteFile("Disliked.txt");
        }

        private void Clear_Starred_Handler(object sender, RoutedEventArgs e)
        {
            // MainViewModel.IsLoved reads this same file.
            isoStore.DeleteFile("Starred.txt");
        }

        private void Update_Frequency_Changed(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (Frequency_Picker == null)
                return;

            // Indices follow SettingsViewModel.Frequencies (30 minutes, 2, 4 and 8 hours, 1 day),
            // stored as 0.5, 2, 4, 8 and 24 hours; any other index leaves the previous value.
            switch (Frequency_Picker.SelectedIndex)
            {
                case 0:
                    wallpaperFrequency = 0.5;
                    break;
                case 1:
                    wallpaperFrequency = 2;
                    break;
                case 2:
                    wallpaperFrequency = 4;
                    break;
                case 3:
                    wallpaperFrequency = 8;
                    break;
                case 4:
                    wallpaperFrequency = 24;
                    break;
                default:
                    break;
            }
        }

        private void Reset_Handler(object sender, RoutedEventArgs e)
        {
            // OOBE is set before navigating because leaving the page runs OnNavigatedFrom, which
            // then skips rewriting the mode file just deleted.
            isoStore.DeleteFile("SlideshowMode.txt");
            App.ViewModel.OOBEMode = true;
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
    }
}
