using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using DynamicWallpaper.Common;
using System.IO.IsolatedStorage;
using MemoryDiagnostics;
using DynamicWallpaper.ViewModels;
using Microsoft.Xna.Framework.Media;

namespace DynamicWallpaper
{
    public partial class App : Application
    {
        /// <summary>
        /// Set to false on every start-up in the constructor.
        /// </summary>
        public static bool reactivating { get; set; }

        private static MainViewModel viewModel;
        private static AlbumSelectViewModel albumViewModel;
        private static PictureSelectViewModel pictureViewModel;
        private static SinglePictureViewModel singlePictureViewModel;

        private static SettingsViewModel settingsViewModel;

        /// <summary>
        /// Each view model is created on first access, and every page then shares that one
        /// instance.
        /// </summary>
        public static MainViewModel ViewModel
        {
            get
            {
                // Delay creation of the view model until necessary
                if (viewModel == null)
                    viewModel = new MainViewModel();

                return viewModel;
            }
        }

        public static AlbumSelectViewModel AlbumViewModel
        {
            get
            {
                // Delay creation of the view model until necessary
                if (albumViewModel == null)
                    albumViewModel = new AlbumSelectViewModel();

                return albumViewModel;
            }
        }

        public static PictureSelectViewModel PictureViewModel
        {
            get
            {
                // Delay creation of the view model until necessary
                if (pictureViewModel == null)
                    pictureViewModel = new PictureSelectViewModel();

                return pictureViewModel;
            }
        }

        public static SinglePictureViewModel SinglePictureViewModel
        {
            get
            {
                // Delay creation of the view model until necessary
                if (singlePictureViewModel == null)
                    singlePictureViewModel = new SinglePictureViewModel();

                return singlePictureViewModel;
            }
        }

        public static SettingsViewModel SettingsViewModel
        {
            get
            {
                // Delay creation of the view model until necessary
                if (settingsViewModel == null)
                    settingsViewModel = new SettingsViewModel();

                return settingsViewModel;
            }
        }

        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Stored in SlideshowMode.txt: no lines means OOBE, a first line of "custom" means Custom,
        /// and any other first line means Magic.
        /// </summary>
        public enum Mode { OOBE, Custom, Magic };
        /// <summary>
        /// Created once in the constructor. Pages read the selection and slideshow state through
        /// this static instance.
        /// </summary>
        public static AppSetting appSetting { get; private set; }

        #region Load

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions. 
            UnhandledException += Application_UnhandledException;

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();

            // Show graphics profiling information while debugging.
            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                //memory counter
                MemoryDiagnosticsHelper.Start(TimeSpan.FromMilliseconds(500), true);

                // Prevent the screen from turning off while under the debugger by disabling
                // the application's idle detection.
                // Caution:- Use this under debug mode only. Application that disables user idle detection will continue to run
                // and consume battery power when the user is not using the phone.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }

            // Building the settings reads isolated storage and the media library and decodes the
            // background and every slideshow thumbnail, all during start-up.
            appSetting = new AppSetting(new IsoStore(IsolatedStorageFile.GetUserStoreForApplication()));
            reactivating = false;
            // The first entry in ActiveTiles is the app's primary tile.
            ShellTile tile = ShellTile.ActiveTiles.First();

            // Only set the BackgroundImage property if the tile currently exists
            if (tile != null)
            {
                Uri resultUri;
                // While this app supplies the lock screen, the tile mirrors the current wallpaper.
                // Otherwise it shows the bundled default image.
                if (Windows.Phone.System.UserProfile.LockScreenManager.IsProvidedByCurrentApplication)
                {
                    string currentWallpaperName = LocalPictureChooser.GetCurrentWallpaperName();
                    // The file name comes from the wallpaper chooser, so the tile image follows
                    // whatever it last set.
                    string imagePath = "Shared/ShellContent/" + currentWallpaperName;
                    resultUri = new Uri(imagePath, UriKind.Relative);
                }
                else
                {
                    resultUri = new Uri("DefaultLockScreen.jpg", UriKind.Relative);
                }

                // Create a new tile update.
                StandardTileData tileData = new StandardTileData
                {
                    Title = "Dynamic Wallpaper",
                    BackgroundImage = resultUri
                };

                // Rewrites the title and background on every launch, so the tile catches up with
                // wallpaper changes made while the app was closed.
                tile.Update(tileData);
            }
        }

        #endregion

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // Ensure that required application state is restored here
            if (!ViewModel.IsDataLoaded)
                ViewModel.LoadData();
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // Outside the debugger, a failed navigation is ignored here.
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Handled is never set, so outside the debugger the runtime still terminates the app.
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            // The constructor is the only caller, but the flag keeps the frame and its handlers
            // from being created twice.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            // This handler removes itself, so it runs only on the first navigation.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
