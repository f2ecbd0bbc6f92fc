/*
 * Copies the picture's image into isolated storage under Shared/ShellContent, then points the lock
 * screen at it through an ms-appdata Local URI whose file name LocalPictureChooser later reads
 * back as the current wallpaper.
 */
using System;
using System.IO;
using Windows.Phone.System.UserProfile;

namespace DynamicWallpaper.Common
{
    /// <summary>
    /// Makes a picture the lock screen through a copy in Shared/ShellContent.
    /// </summary>
    public class WallpaperSetter
    {
        private IsoStore isoStore;

        public WallpaperSetter(IsoStore isoStore)
        {
            this.isoStore = isoStore;
        }

        public void SetWallpaperToPicture(MediaPicture picture)
        {
            string fileName = "Shared/ShellContent/" + picture.Name;
            using (Stream image = picture.Image)
            {
                isoStore.WriteStream(image, fileName);
            }
            LockScreen.SetImageUri(new Uri("ms-appdata:///Local/" + fileName, UriKind.Absolute));
        }
    }
}
