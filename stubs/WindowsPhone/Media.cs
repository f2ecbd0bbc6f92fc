// Stand-in for the phone SDK's media library: a folder that the phone is given, each sub-folder an album.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using MetadataExtractor;
using WindowsPhone;

namespace Microsoft.Xna.Framework.Media
{
    public class MediaLibrary : IDisposable
    {
        public void Dispose() { }

        public PictureCollection Pictures
        {
            get { return new PictureCollection(System.IO.Directory.GetFiles(Device.PicturesFolder, "*", SearchOption.AllDirectories)); }
        }

        public PictureAlbum RootPictureAlbum { get { return new PictureAlbum(Device.PicturesFolder); } }
    }

    public class PictureAlbum
    {
        private readonly string folder;

        internal PictureAlbum(string folder) { this.folder = folder; }

        public string Name { get { return Path.GetFileName(folder); } }
        public PictureCollection Pictures { get { return new PictureCollection(System.IO.Directory.GetFiles(folder)); } }

        public PictureAlbumCollection Albums
        {
            get
            {
                string[] folders = System.IO.Directory.GetDirectories(folder);
                Array.Sort(folders, StringComparer.Ordinal);
                return new PictureAlbumCollection(folders.Select(f => new PictureAlbum(f)).ToList());
            }
        }
    }

    public class PictureAlbumCollection : ReadOnlyCollection<PictureAlbum>
    {
        internal PictureAlbumCollection(IList<PictureAlbum> albums) : base(albums) { }
    }

    public class PictureCollection : ReadOnlyCollection<Picture>
    {
        private static readonly string[] imageTypes = { ".jpg", ".jpeg", ".png" };

        internal PictureCollection(IEnumerable<string> files)
            : base(files.Where(f => imageTypes.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => f, StringComparer.Ordinal).Select(f => new Picture(f)).ToList())
        {
        }
    }

    public class Picture
    {
        private readonly string file;

        internal Picture(string file) { this.file = file; }

        public string Name { get { return Path.GetFileName(file); } }
        public int Width { get { return Dimension("Image Width"); } }
        public int Height { get { return Dimension("Image Height"); } }

        public Stream GetImage() { return File.OpenRead(file); }

        private int Dimension(string tagName)
        {
            foreach (MetadataExtractor.Directory directory in ImageMetadataReader.ReadMetadata(file))
                foreach (Tag tag in directory.Tags)
                    if (tag.Name == tagName)
                        return directory.GetInt32(tag.Type);
            // A file without this tag gives 0 here; on the phone, Width and Height always give the
            // picture's size.
            return 0;
        }
    }
}

namespace Microsoft.Xna.Framework.Media.PhoneExtensions
{
    /// <summary>
    /// Empty here; the phone's class adds extension methods such as GetPath for pictures and
    /// SavePicture for the library.
    /// </summary>
    public static class MediaLibraryExtensions { }
}
