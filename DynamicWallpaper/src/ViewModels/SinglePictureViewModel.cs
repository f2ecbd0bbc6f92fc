/*
 * Provides a full-size image of App.appSetting.selectedPicture for the single-picture page.
 */
using System;
using System.Windows.Media.Imaging;

namespace DynamicWallpaper.ViewModels
{
    public class SinglePictureViewModel
    {
        //Controlled via the Picture Select View Model
        public BitmapImage Picture
        {
            // Each read opens the media library and scans it for the first picture whose Name
            // equals the selected one, decoding it at that picture's own width and height. If none
            // matches, an empty BitmapImage is returned, and a new image is built on every read.
            get
            {
                BitmapImage image = new BitmapImage();

                using (Microsoft.Xna.Framework.Media.MediaLibrary lib = new Microsoft.Xna.Framework.Media.MediaLibrary())
                foreach (Microsoft.Xna.Framework.Media.Picture pic in lib.Pictures)
                {
                    if (pic.Name.Equals(App.appSetting.selectedPicture.Name))
                    {
                        image.DecodePixelHeight = pic.Height;
                        image.DecodePixelWidth = pic.Width;
                        using (System.IO.Stream imageStream = pic.GetImage())
                            image.SetSource(imageStream);
                        break;
                    }
                }

                return image;
            }
        }
    }
}
