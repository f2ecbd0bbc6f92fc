namespace DynamicWallpaper.Common
{
    /// <summary>
    /// Chooses the next lock screen picture.
    /// </summary>
    public interface PhotoGetter
    {
        MediaPicture GetPhoto();
    }
}
