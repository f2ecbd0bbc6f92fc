/*
 * Holds the app's shared state: the album and picture being browsed, the slideshow list, the page
 * background brush and the slideshow mode. The constructor builds all of these from isolated
 * storage and the media library. The slideshow is kept on disk as picture names in
 * "SelectedPictures.txt". Each add or remove rewrites that file from the in-memory collection. On
 * load, the names are matched back to library pictures, and names that no longer exist are
 * dropped.
 */
using DynamicWallpaper.Common;
using DynamicWallpaper.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.IO;
using System.Windows.Media.Imaging;
using Microsoft.Xna.Framework.Media;

namespace DynamicWallpaper
{
    public class AppSetting
    {
        private IsoStore isoStore;

        public PictureAlbum selectedAlbum { get; set; }
        public PictureViewModel selectedPicture { get; set; }
        public ObservableCollection<PictureViewModel> slideshow { get; set; }
        public ImageBrush background { get; set; }
        /// <summary>
        /// Set only by LoadSlideshowMode; other code may assign it directly.
        /// </summary>
        public App.Mode slideshowMode;

        public AppSetting(IsoStore storage)
        {
            isoStore = storage;

            LoadBackground();
            LoadSlideshow();
            LoadSlideshowMode();
        }

        /// <summary>
        /// Matches on picture name only, so a picture already in the slideshow is skipped even if
        /// its content differs. Thumbnails are decoded at 100x100 to keep memory low. The file is
        /// written once after the whole batch, not once per picture.
        /// </summary>
        public void AddPictures(IEnumerable<MediaPicture> pictures)
        {
            foreach (MediaPicture mediaPicture in pictures)
            {
                if (!SlideshowContains(mediaPicture))
                {
                    BitmapImage newImage = new BitmapImage();
                    newImage.DecodePixelHeight = 100;
                    newImage.DecodePixelWidth = 100;
                    Stream imageStream = mediaPicture.Image;
                    newImage.SetSource(imageStream);
                    imageStream.Close();
                    PictureViewModel picture = new PictureViewModel { Name = mediaPicture.Name, Image = newImage };
                    slideshow.Add(picture);
                }
                else
                {
                    // Reading Image opens a new stream, so it is closed even though nothing is
                    // decoded from it.
                    mediaPicture.Image.Close();
                }
            }
            WriteSlideshowToIsoStore();
        }

        public void AddPictureView(PictureViewModel pictureView)
        {
            // Unlike AddPictures, this relies on the collection's own Contains check rather than a
            // comparison by name. It writes to storage only when an item was actually added.
            if (!slideshow.Contains(pictureView))
            {
                slideshow.Add(pictureView);
                App.appSetting.WriteSlideshowToIsoStore();
            }
        }

        public void AddPictureViewList(IList<PictureViewModel> pictureViewList)
        {
            foreach (PictureViewModel pictureView in pictureViewList)
            {
                if (!slideshow.Contains(pictureView))
                {
                    slideshow.Add(pictureView);
                }
            }
            WriteSlideshowToIsoStore();
        }

        public void RemovePictures(List<int> pictureIndices)
        {
            // This sorts the caller's list in place. Ascending order lets each removal be offset
            // by how many items earlier positions already removed. For example, indices [4, 1]
            // become [1, 4]: index 1 is removed, then 4 - 1 = 3, which is the item that was
            // originally at 4.
            pictureIndices.Sort();
            int numRemoved = 0;
            foreach (int pictureIndex in pictureIndices)
            {
                slideshow.RemoveAt(pictureIndex - numRemoved);
                numRemoved++;
            }
            WriteSlideshowToIsoStore();
        }

        private bool SlideshowContains(MediaPicture mediaPicture)
        {
            foreach (PictureViewModel pictureView in slideshow)
            {
                if (mediaPicture.Name.Equals(pictureView.Name))
                {
                    return true;
                }
            }
            return false;
        }

        #region Slideshow Methods
        public void LoadSlideshow()
        {
            slideshow = new ObservableCollection<PictureViewModel>();
            List<string> previousSlideshow = isoStore.ReadFromFile("SelectedPictures.txt");
            // Names are removed from this copy rather than from the list being iterated, which
            // would throw during the loop.
            List<string> previousSlideshowCopy = new List<string>(previousSlideshow);
            bool consistent = true; // the slideshow pictures correspond to real pictures

            List<MediaPicture> mediaPictures = MediaAccessor.GetPictures();

            List<string> mediaPictureNames = MediaAccessor.GetPictureNames(mediaPictures);

            foreach (string pictureName in previousSlideshow)
            {
                if (mediaPictureNames.Contains(pictureName))
                {
                    // If two library pictures share a name, IndexOf picks the first, so the
                    // slideshow always shows that one.
                    int pictureIndex = mediaPictureNames.IndexOf(pictureName);
                    MediaPicture mediaPicture = mediaPictures[pictureIndex];
                    Stream imageStream = mediaPicture.Image;

                    BitmapImage newImage = new BitmapImage();
                    newImage.DecodePixelHeight = 100;
                    newImage.DecodePixelWidth = 100;
                    newImage.SetSource(imageStream);
                    imageStream.Close();
                    PictureViewModel picture = new PictureViewModel { Name = pictureName, Image = newImage };

                    slideshow.Add(picture);
                }
                else
                {
                    previousSlideshowCopy.Remove(pictureName);
                    consistent = false;
                }
            }

            // The file is rewritten only when a stored name was missing from the library. A load
            // where every name matches leaves storage untouched.
            if (!consistent)
            {
                isoStore.WriteListToFile(previousSlideshowCopy, "SelectedPictures.txt");
            }
        }

        public void WriteSlideshowToIsoStore()
        {
            // Names are written in slideshow order, so the next LoadSlideshow restores that same
            // order.
            isoStore.WriteListToFile(GetSlideshowPictureNames(), "SelectedPictures.txt");
        }
        #endregion

        #region Picture Methods
        public List<string> GetSlideshowPictureNames()
        {
            List<string> pictureNames = new List<string>();
            foreach (PictureViewModel picture in slideshow)
            {
                pictureNames.Add(picture.Name);
            }
            return pictureNames;
        }
        #endregion

        #region Background Methods
        public void LoadBackground()
        {
            LocalPictureChooser pictureChooser = new LocalPictureChooser(isoStore);
            BitmapImage image = new BitmapImage();
            Stream imageStream = null;

            // When another app owns the lock screen, a random picture is shown. Otherwise the
            // picture named as the current wallpaper is looked up by name, falling back to the
            // default wallpaper when no library picture has that name.
            if (!Windows.Phone.System.UserProfile.LockScreenManager.IsProvidedByCurrentApplication)
            {
                imageStream = pictureChooser.GetRandomPicture().Image;
            }
            else
            {
                string currentWallpaperName = LocalPictureChooser.GetCurrentWallpaperName();
                List<MediaPicture> albumPictures = MediaAccessor.GetPictures();
                foreach (MediaPicture mediaPicture in albumPictures)
                {
                    if (mediaPicture.Name.Equals(currentWallpaperName))
                    {
                        imageStream = mediaPicture.Image;
                        break;
                    }
                }
                if (imageStream == null)
                {
                    imageStream = pictureChooser.GetDefaultWallpaper().Image;
                }
            }

            // Unlike the thumbnails, this image is decoded at full size. The brush draws it at
            // half opacity, cropped to fill its area.
            image.SetSource(imageStream);

            ImageBrush imageBrush = new ImageBrush();
            imageBrush.ImageSource = image;
            imageBrush.Opacity = .5;
            imageBrush.Stretch = Stretch.UniformToFill;
            background = imageBrush;
        }

        #endregion

        #region Slideshow Mode Methods
        public void LoadSlideshowMode()
        {
            List<string> modeFileLines = isoStore.ReadFromFile("SlideshowMode.txt");
            // An empty or missing mode file means no mode was ever saved, which yields OOBE.
            if (modeFileLines.Count == 0)
            {
                slideshowMode = App.Mode.OOBE;
                return;
            }

            string firstLine = modeFileLines[0];
            // The comparison is exact and case-sensitive: only "custom" gives Custom, and any
            // other first line, including "Custom", gives Magic.
            if (firstLine.Equals("custom"))
            {
                slideshowMode = App.Mode.Custom;
            }
            else
            {
                slideshowMode = App.Mode.Magic;
            }
        }
        #endregion
    }
}
