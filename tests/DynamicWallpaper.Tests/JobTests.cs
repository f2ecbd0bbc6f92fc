/*
 * Drives the app through the host's text commands (tap, select, back, launch, provider off) and
 * checks the rendered screen text together with the files the app keeps in isolated storage. The
 * tests cover the first-run page, both slideshow modes, adding and deleting pictures, the love,
 * dislike and skip buttons, the settings page and relaunching while the app is the lock screen
 * provider.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Scheduler;
using Xunit;

namespace DynamicWallpaper.Tests
{
    // The jobs of the app, driven as the phone host drives them.
    public class JobTests : PhoneTest
    {
        /// <summary>
        /// One command script, split on '|' before use: it opens the album list, picks album 1,
        /// whose beach.jpg and sea.jpg lie in Pictures/Holiday, selects all and adds them.
        /// </summary>
        private const string AddHoliday = "tap add|select AlbumListBox 1|tap select all|tap add";

        [Fact]
        public void LaunchOpensFirstRun()
        {
            string screen = Do();
            Assert.StartsWith("== MainPage ==", screen);
            Assert.Contains("button: Magic Slideshow", screen);
            Assert.Contains("button: Custom Slideshow", screen);
            Assert.Contains("tile: Dynamic Wallpaper, DefaultLockScreen.jpg", screen);
            Assert.DoesNotContain("app bar", screen);
        }

        [Fact]
        public void MagicSlideshowSetsLockScreenAndAgent()
        {
            string screen = Do("tap Magic Slideshow");
            Assert.Equal(new[] { "magic" }, Read("SlideshowMode.txt"));
            Assert.Contains("ms-appdata:///Local/Shared/ShellContent/" + Wallpaper() + " (this app)", screen);
            Assert.True(IsolatedStorageFile.GetUserStoreForApplication().FileExists("Shared/ShellContent/" + Wallpaper()));
            Assert.Contains("background: " + Wallpaper(), screen);
            Assert.Contains("scheduled: DynamicWallpaper.Agent", screen);
            // Two lines: the hour and the minute the agent was started at.
            Assert.Equal(2, Read("AgentStartTime.txt").Count);
            Assert.DoesNotContain("Magic Slideshow", screen);
        }

        [Fact]
        public void CustomSlideshowShowsAppBarAndEmptyHint()
        {
            string screen = Do("tap Custom Slideshow");
            Assert.Equal(new[] { "custom" }, Read("SlideshowMode.txt"));
            Assert.Contains("app bar: add, delete (disabled)", screen);
            Assert.Contains("text: Your slideshow is empty", screen);
            Assert.Contains("lock screen:  (another app)", screen);
        }

        [Fact]
        public void AddAlbumPictures()
        {
            Do("tap Custom Slideshow");
            string albums = Do("tap add");
            Assert.Contains("image: DefaultAlbum.jpg text: Empty", albums);
            Assert.Contains("image: cat.jpg text: Home", albums);
            // Album 0 is the empty one, so its picture page offers add only as disabled.
            Assert.Contains("app bar: add (disabled)", Do("select AlbumListBox 0"));
            string screen = Do("back", "select AlbumListBox 1", "tap select all", "tap add");
            Assert.Contains("[ ] image: beach.jpg text: beach.jpg", screen);
            Assert.Contains("[ ] image: sea.jpg text: sea.jpg", screen);
            Assert.DoesNotContain("slideshow is empty", screen);
            Assert.Equal(new[] { "beach.jpg", "sea.jpg" }, Read("SelectedPictures.txt"));
            Assert.Contains(Wallpaper(), new[] { "beach.jpg", "sea.jpg" });
            Assert.Contains("(this app)", screen);

            // Adding the same album a second time leaves the list unchanged, so pictures already
            // in the slideshow are not added twice.
            Do(AddHoliday.Split('|'));
            Assert.Equal(new[] { "beach.jpg", "sea.jpg" }, Read("SelectedPictures.txt"));
        }

        [Fact]
        public void AddOnePicture()
        {
            string screen = Do("tap Custom Slideshow", "tap add", "select AlbumListBox 1", "select PictureListBox 1");
            Assert.StartsWith("== SinglePicture ==", screen);
            Assert.Contains("image: sea.jpg", screen);
            screen = Do("tap select");
            Assert.StartsWith("== MainPage ==", screen);
            Assert.Contains("image: sea.jpg text: sea.jpg", screen);
            Assert.Equal(new[] { "sea.jpg" }, Read("SelectedPictures.txt"));
        }

        [Fact]
        public void DeleteSelectedPictures()
        {
            Do("tap Custom Slideshow");
            Do(AddHoliday.Split('|'));
            // With both pictures selected, delete becomes enabled; "\r" is stripped so the
            // trailing "\n" matches on Windows line endings.
            Assert.Contains("app bar: add, delete\n", Do("select PictureListBox 0", "select PictureListBox 1").Replace("\r", ""));
            string screen = Do("tap delete");
            Assert.DoesNotContain("text: beach.jpg", screen);
            Assert.DoesNotContain("text: sea.jpg", screen);
            Assert.Empty(Read("SelectedPictures.txt"));
            Assert.Contains("text: Your slideshow is empty", screen);
        }

        [Fact]
        public void LaunchDropsPicturesGoneFromLibrary()
        {
            Do("tap Custom Slideshow");
            Do(AddHoliday.Split('|'));
            Do("back");
            // Pictures is the folder on disk behind the picture library; the next launch has to
            // notice that the file is gone.
            File.Delete(Path.Combine(Pictures, "Holiday", "sea.jpg"));
            string screen = Do("launch");
            Assert.Contains("text: beach.jpg", screen);
            Assert.DoesNotContain("text: sea.jpg", screen);
            Assert.Equal(new[] { "beach.jpg" }, Read("SelectedPictures.txt"));
        }

        [Fact]
        public void LoveTogglesStarredWhileProvider()
        {
            Do("tap Magic Slideshow");
            Assert.Contains("text: loved", Do("tap love"));
            Assert.Equal(new[] { Wallpaper() }, Read("Starred.txt"));
            Assert.DoesNotContain("text: loved", Do("tap love"));
            Assert.Empty(Read("Starred.txt"));

            // Once the app is no longer provider, love shows a message instead of writing
            // Starred.txt.
            Assert.Contains("message: Become the wallpaper provider to start loving photos", Do("provider off", "tap love"));
            Assert.Empty(Read("Starred.txt"));
        }

        [Fact]
        public void DislikeReplacesWallpaper()
        {
            Do("tap Magic Slideshow");
            string disliked = Wallpaper();
            Do("tap dislike");
            Assert.Equal(new[] { disliked }, Read("Disliked.txt"));
            Assert.NotEqual(disliked, Wallpaper());
        }

        [Fact]
        public void SkipReplacesWallpaper()
        {
            Do("tap Magic Slideshow");
            string skipped = Wallpaper();
            Do("tap skip");
            Assert.NotEqual(skipped, Wallpaper());
            Assert.Empty(Read("Disliked.txt"));
            Assert.Empty(Read("Starred.txt"));
        }

        [Fact]
        public void SettingsSaveClearAndReset()
        {
            string screen = Do("tap Magic Slideshow", "tap settings");
            Assert.Contains("picker Mode_Picker: Custom Slideshow, *Magic Slideshow", screen);
            Assert.Contains("picker Frequency_Picker: 30 minutes, *2 hours, 4 hours", screen);
            // Index 2 of the frequency picker is 4 hours and index 0 of the mode picker is the
            // custom slideshow; going back applies both, so the main page shows the custom app
            // bar.
            Assert.Contains("app bar: add, delete", Do("select Frequency_Picker 2", "select Mode_Picker 0", "back"));
            Assert.Equal(new[] { "4" }, Read("WallpaperFrequency.txt"));
            Assert.Equal(new[] { "custom" }, Read("SlideshowMode.txt"));

            Store.WriteText("a.jpg", "Disliked.txt");
            Store.WriteText("b.jpg", "Starred.txt");
            Do("tap settings", "tap Clear disliked pictures", "tap Clear starred pictures");
            Assert.Empty(Read("Disliked.txt"));
            Assert.Empty(Read("Starred.txt"));
            // Reset empties SlideshowMode.txt and returns to the first-run buttons.
            screen = Do("tap Reset");
            Assert.StartsWith("== MainPage ==", screen);
            Assert.Contains("button: Magic Slideshow", screen);
            Assert.Empty(Read("SlideshowMode.txt"));
        }

        [Fact]
        public void RelaunchWhileProviderShowsWallpaperOnTile()
        {
            Do("tap Magic Slideshow", "back");
            // Removing the agent by hand shows that a launch as provider schedules it again and
            // puts the current wallpaper on the tile.
            ScheduledActionService.Remove("DynamicWallpaper.Agent");
            string screen = Do("launch");
            Assert.Contains("tile: Dynamic Wallpaper, Shared/ShellContent/" + Wallpaper(), screen);
            Assert.Contains("scheduled: DynamicWallpaper.Agent", screen);
        }
    }
}
