/*
 * Picks the next lock screen picture from the phone's media library using three settings files:
 * the first line of SlideshowMode.txt selects custom order, SelectedPictures.txt gives that order,
 * and Disliked.txt lists names to pass over. In custom mode it steps through the list starting
 * after the current lock screen's file name; otherwise it draws at random from the library,
 * excluding the current and disliked pictures, and falls back to the bundled default image.
 * Pictures are matched by file name, so the name WallpaperSetter writes into the lock screen URI
 * is the one the next call finds as current.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Windows.Phone.System.UserProfile;

namespace DynamicWallpaper.Common
{
    /// <summary>
    /// Chooses the next wallpaper from the library: in order from the custom slideshow, or at random
    /// (magic), passing over disliked pictures.
    /// </summary>
    public class LocalPictureChooser : PhotoGetter
    {
        /// <summary>
        /// A single Random is shared by every chooser, so choosers created in quick succession do
        /// not each begin the same time-seeded sequence.
        /// </summary>
        private static Random random = new Random();
        private IsoStore isoStore;

        public LocalPictureChooser(IsoStore isoStore)
        {
            this.isoStore = isoStore;
        }

        public MediaPicture GetPhoto()
        {
            List<string> mode = isoStore.ReadFromFile("SlideshowMode.txt");
            List<string> disliked = isoStore.ReadFromFile("Disliked.txt");
            List<MediaPicture> pictures = MediaAccessor.GetPictures();
            List<string> names = MediaAccessor.GetPictureNames(pictures);
            string current = GetCurrentWallpaperName();

            if (mode.Count > 0 && mode[0].Equals("custom"))
            {
                //The next name after the current one, wrapping round
                List<string> slideshow = isoStore.ReadFromFile("SelectedPictures.txt");
                // When the current name is not in the list, IndexOf gives -1 and the loop starts
                // at index 0. Example: with list [a, b, c] and current b at index 1, i=1 gives c,
                // i=2 gives a and i=3 gives b itself, so the current picture is tried last.
                int start = slideshow.IndexOf(current);
                for (int i = 1; i <= slideshow.Count; i++)
                {
                    string name = slideshow[(start + i) % slideshow.Count];
                    if (!disliked.Contains(name) && names.Contains(name))
                    {
                        return pictures[names.IndexOf(name)];
                    }
                }
                // Reached when the list is empty or every entry is disliked or missing from the
                // library; custom mode offers no default picture.
                return null;
            }

            List<MediaPicture> choices = new List<MediaPicture>();
            foreach (MediaPicture picture in pictures)
            {
                if (!disliked.Contains(picture.Name) && !picture.Name.Equals(current))
                {
                    choices.Add(picture);
                }
            }
            if (choices.Count == 0)
            {
                // Reached when the library is empty or holds only the current and disliked
                // pictures.
                return GetDefaultWallpaper();
            }
            return choices[random.Next(choices.Count)];
        }

        /// <summary>
        /// Unlike GetPhoto, this ignores the disliked list and the current wallpaper.
        /// </summary>
        public MediaPicture GetRandomPicture()
        {
            List<MediaPicture> pictures = MediaAccessor.GetPictures();
            if (pictures.Count == 0)
            {
                return GetDefaultWallpaper();
            }
            return pictures[random.Next(pictures.Count)];
        }

        public MediaPicture GetDefaultWallpaper()
        {
            return new MediaPicture("DefaultLockScreen.jpg", delegate
            {
                return Application.GetResourceStream(new Uri("DefaultLockScreen.jpg", UriKind.Relative)).Stream;
            });
        }

        public static string GetCurrentWallpaperName()
        {
            Uri wallpaper = LockScreen.GetImageUri();
            // With no lock screen image the name is empty, which matches no picture name, so
            // random mode excludes nothing as current.
            return wallpaper == null ? "" : Path.GetFileName(wallpaper.OriginalString);
        }
    }
}
