/*
 * Main page of the wallpaper app: it binds to App.ViewModel, becomes or stays the lock screen
 * provider, and manages the custom slideshow list. SetAsProvider is the shared path for loading a
 * wallpaper. It asks for lock screen access, sets the next photo from photoGetter through
 * WallpaperSetter, refreshes the page background and loved state, then starts the background agent
 * and records the start time. The loaded handler, the magic slideshow button and the skip and
 * dislike buttons all lead to it. Slideshow edits go through App.appSetting.slideshow and are
 * written back to isolated storage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using Windows.Phone.System.UserProfile;
using DynamicWallpaper.ViewModels;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using DynamicWallpaper.Common;

namespace DynamicWallpaper
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Shared by photoGetter, WallpaperSetter and the text files for mode, starred, disliked
        /// and agent start time.
        /// </summary>
        private IsoStore isoStore;
        private PhotoGetter photoGetter;
        private AgentController controller;

            // Constructor
        public MainPage()
        {
            InitializeComponent();

            DataContext = App.ViewModel;
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);

            isoStore = new IsoStore(IsolatedStorageFile.GetUserStoreForApplication());
            photoGetter = new LocalPictureChooser(isoStore);
            controller = new AgentController("DynamicWallpaper.Agent");

            //start agent if already provider
            if (LockScreenManager.IsProvidedByCurrentApplication)
            {
                // The agent is restarted on each construction while the app is already provider,
                // and the start time is recorded only when the controller reports success.
                if (controller.StartPeriodicAgent())
                {
                    RecordAgentStartTime();
                }
            }
            Debug.WriteLine("MainPage");
        }

            // Load data for the ViewModel Items
        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            ErrorReporter.CheckForPreviousException();
            if (!App.ViewModel.IsDataLoaded)
            {
                App.ViewModel.LoadData();
            }


            //load settings when not in default mode
            if (!App.ViewModel.OOBEMode)
            {
                // When OOBEMode is off, the page background comes from App.appSetting.background.
                LayoutRoot.Background = App.appSetting.background; 
            }

            //if not lockscreen provider, set custom slideshow not empty or magic as mode.
            if (!(LockScreenManager.IsProvidedByCurrentApplication))
            {
                // Provider access is requested only for magic mode, or for custom mode with a
                // non-empty slideshow, so an empty custom slideshow never triggers a request from
                // here.
                if( App.ViewModel.CustomMode && !App.ViewModel.EmptySlideshow ||
                    App.ViewModel.MagicMode) {
                                        
                    SetAsProvider();
                }
            }

            //hide slideshow options unless custom mode
            if (App.appSetting.slideshowMode.Equals(App.Mode.Custom))
            {
                this.ApplicationBar.IsVisible = true;
            }
            else
            {
                this.ApplicationBar.IsVisible = false;
            }

            //clear backstack to prevent going into screen when not enough data is present
            while (NavigationService.CanGoBack)
            {
                // The loop runs until CanGoBack is false because RemoveBackEntry drops only the
                // newest entry.
                this.NavigationService.RemoveBackEntry();
            }
            
        }

        /// <summary>
        /// This is async void, so callers don't wait for it; any exception from the request or from
        /// setting the wallpaper is caught below and shown in a message box.
        /// </summary>
        public async void SetAsProvider()
        {
            try
            {
                // Request access to become the lockscreen provider.
                LockScreenRequestResult result =
                    await LockScreenManager.RequestAccessAsync();

                // If the user is okay with the app providing the 
                // lockscreen, then it can use the BackgroundAccess-
                // Manager class to set the background.
                if (result == LockScreenRequestResult.Granted)
                {
                    MediaPicture nextPicture = photoGetter.GetPhoto();
                    WallpaperSetter wallpaperSetter = new WallpaperSetter(isoStore);
                    wallpaperSetter.SetWallpaperToPicture(nextPicture);

                    //update the background when it changes
                    App.appSetting.LoadBackground();
                    // The background is reloaded after setting the wallpaper so the page shows the
                    // new picture.
                    LayoutRoot.Background = App.appSetting.background;
                    App.ViewModel.UpdateLoved();    

                    // The agent is started only after access is granted.
                    if (controller.StartPeriodicAgent())
                    {
                        RecordAgentStartTime();
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Error occured while becoming the wallpaper provider: " + e.ToString());
            }
        }

        //mark when agent is started for last time
        private void RecordAgentStartTime()
        {
            // Hour and minute go on separate lines without padding, so 14:05 is written as 14 and
            // 5 on two lines.
            string info = DateTime.Now.Hour + "\n" + DateTime.Now.Minute;
            isoStore.WriteText(info, "AgentStartTime.txt");
        }        

        //Delete selected pictures
        private void Delete_Button_Handler(object sender, EventArgs e)
        {
            DeleteSelectedPictures();
            // The slideshow is saved once, after all removals, so the file matches the list.
            App.appSetting.WriteSlideshowToIsoStore();

                // If there are no pictures, then empty slideshow
            if (App.appSetting.slideshow.Count == 0)
            {
                // EmptySlideshow blocks the automatic provider request in MainPage_Loaded while in
                // custom mode.
                App.ViewModel.EmptySlideshow = true;
            }
        }

        //Delete all selected pictures
        public void DeleteSelectedPictures() 
        {
            System.Collections.ObjectModel.ObservableCollection<PictureViewModel> slideshow = App.appSetting.slideshow;

            // Each pass removes the current SelectedItem from the slideshow and then re-reads the
            // selection count, so the selection is never enumerated while it changes.
            while (PictureListBox.SelectedItems.Count > 0)
            {
                PictureViewModel picture = (PictureViewModel)PictureListBox.SelectedItem;
                slideshow.Remove(picture);
            }
        }
        
        //Navigate to possible picture album
        private void Add_Button_Handler(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/AlbumSelect.xaml", UriKind.Relative));
            // This clears the IsSelected flags and the list selection so the page has none when it
            // comes back.
            SelectionClearer.ClearPictureSelections(PictureListBox);
        }

        //Track number of selections to make buttons up to date
        private void Picture_Selection_Changed(object sender, SelectionChangedEventArgs e)
        {
            // In single mode, selection changes are ignored here.
            if (PictureListBox.SelectionMode == System.Windows.Controls.SelectionMode.Multiple) 
            {
                foreach (Object added in e.AddedItems)
                {
                    PictureViewModel picture = (PictureViewModel)added;
                    picture.IsSelected = true;
                }
                foreach (Object removed in e.RemovedItems) 
                {
                    PictureViewModel picture = (PictureViewModel)removed;
                    picture.IsSelected = false;
                }
                //Only enable delete-button when atleast 1 picture is selected
                ApplicationBarIconButton deleteButton = (ApplicationBarIconButton)ApplicationBar.Buttons[1];
                // Buttons[1] depends on the order of the application bar buttons.
                if (PictureListBox.SelectedItems.Count > 0)
                {
                    deleteButton.IsEnabled = true;
                }
                else
                {
                    deleteButton.IsEnabled = false;
                }
            }
        }

        //Buttons to select slideshow
        private void MagicSlideshow_Click(object sender, RoutedEventArgs e)
        {
            // The mode is written before the request, so it is stored even when access is refused.
            isoStore.WriteText("magic", "SlideshowMode.txt");
            App.ViewModel.MagicMode = true;
            SetAsProvider();
        }

        private void CustomSlideshow_Click(object sender, RoutedEventArgs e)
        {
            isoStore.WriteText("custom", "SlideshowMode.txt");
            App.ViewModel.CustomMode = true;
            // Custom mode shows the edit bar but doesn't request provider access until the
            // slideshow has pictures and the page loads again.
            this.ApplicationBar.IsVisible = true;
        }

        private void Settings_Button_Handler(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/Settings.xaml", UriKind.Relative));
        }

        //User reactions
        private void Heart_Click(object sender, RoutedEventArgs e)
        {
            if (!(LockScreenManager.IsProvidedByCurrentApplication))
            {
                MessageBox.Show("Become the wallpaper provider to start loving photos");
                return;
            }

            List<string> starred = isoStore.ReadFromFile("Starred.txt");
            string currentWallpaper = LocalPictureChooser.GetCurrentWallpaperName();
            // Without a current wallpaper name, nothing is toggled.
            if (currentWallpaper == "")
            {
                return;
            }

                //Toggle: unstar when still starred
            if (!starred.Contains(currentWallpaper))
            {
                // A new star is appended; unstarring rewrites the whole file from the list minus
                // that name.
                isoStore.AppendText(currentWallpaper, "Starred.txt");
            }
            else
            {
                starred.Remove(currentWallpaper);
                isoStore.WriteListToFile(starred, "Starred.txt");
            }
            // Loved state is refreshed after either branch.
            App.ViewModel.UpdateLoved();
        }

        private void Dislike_Click(object sender, RoutedEventArgs e)
        {
            string currentWallpaper = LocalPictureChooser.GetCurrentWallpaperName();
            // The name is logged in Disliked.txt before SetAsProvider sets the next photo.
            isoStore.AppendText(currentWallpaper, "Disliked.txt");
            SetAsProvider();
        }

        private void Skip_Click(object sender, RoutedEventArgs e)
        {
            // Skipping just loads the next photo through the same provider path.
            SetAsProvider();
        }

    }
}
