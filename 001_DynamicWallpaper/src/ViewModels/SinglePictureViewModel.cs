using System;
using System.Windows.Media.Imaging;

namespace DynamicWallpaper.ViewModels
{
    /// <summary>
    /// Builds the full-size image for the picture the user opened, found by name in the media
    /// library.
    /// </summary>
    public class SinglePictureViewModel
    {
        //Controlled via the Picture Select View Model
        public BitmapImage Picture
        {
            get
            {
                BitmapImage image = new BitmapImage();

                Microsoft.Xna.Framework.Media.MediaLibrary lib = new Microsoft.Xna.Framework.Media.MediaLibrary();

                // The whole library is scanned each time Picture is read, and the first name match
                // wins.
                foreach (Microsoft.Xna.Framework.Media.Picture pic in lib.Pictures)
                {
                    if (pic.Name.Equals(App.appSetting.selectedPicture.Name))
                    {
                        image.DecodePixelHeight = pic.Height;
                        // The picture is decoded at its own size, not as a thumbnail.
                        image.DecodePixelWidth = pic.Width;
                        image.SetSource(pic.GetImage());
                        break;
                    }
                }

                // With no match the returned image is empty.
                return image;
            }
        }
    }
}
