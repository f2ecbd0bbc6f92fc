/*
 * Static helpers that open a new MediaLibrary on each call and wrap its pictures as MediaPicture
 * objects. GetPictureNames keeps the same order, so an index into the names is also an index into
 * the pictures, which LocalPictureChooser relies on.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Media;

namespace DynamicWallpaper.Common
{
    /// <summary>
    /// The phone's media library, as the app and the agent read it.
    /// </summary>
    public static class MediaAccessor
    {
        public static PictureAlbum GetRootAlbum()
        {
            return new MediaLibrary().RootPictureAlbum;
        }

        public static List<MediaPicture> GetPictures()
        {
            List<MediaPicture> pictures = new List<MediaPicture>();
            foreach (Picture picture in new MediaLibrary().Pictures)
            {
                // GetImage is passed as a delegate, so no stream opens until Image is read.
                pictures.Add(new MediaPicture(picture.Name, picture.GetImage));
            }
            return pictures;
        }

        public static List<string> GetPictureNames(List<MediaPicture> pictures)
        {
            List<string> names = new List<string>();
            foreach (MediaPicture picture in pictures)
            {
                names.Add(picture.Name);
            }
            return names;
        }
    }
}
