using System;
using System.IO;

namespace DynamicWallpaper.Common
{
    /// <summary>
    /// A picture by name; its image is opened each time Image is read.
    /// </summary>
    public class MediaPicture
    {
        private Func<Stream> openImage;

        public MediaPicture(string name, Func<Stream> openImage)
        {
            Name = name;
            this.openImage = openImage;
        }

        public string Name { get; private set; }

        public Stream Image
        {
            get
            {
                return openImage();
            }
        }
    }
}
