/*
 * Checks the rules the jobs rely on. These are how IsoStore reads and writes line files, how
 * LocalPictureChooser picks the next picture in custom and magic mode, how AppSetting edits,
 * stores and parses the slideshow, and how the three converters map values. The chooser tests call
 * WallpaperSetter between picks, because each next choice depends on the wallpaper currently set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using DynamicWallpaper.Common;
using DynamicWallpaper.Converters;
using DynamicWallpaper.ViewModels;
using Xunit;

namespace DynamicWallpaper.Tests
{
    // The rules that the jobs rest on.
    public class RuleTests : PhoneTest
    {
        [Fact]
        public void IsoStoreLines()
        {
            // A file that does not exist reads as an empty list, not an error.
            Assert.Empty(Store.ReadFromFile("Missing.txt"));
            Store.AppendText("a.jpg", "Lines.txt");
            Store.AppendText("b.jpg", "Lines.txt");
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, Store.ReadFromFile("Lines.txt"));
            // WriteText replaces the whole file, and each newline in the text starts a new line.
            Store.WriteText("14\n5", "Lines.txt");
            Assert.Equal(new[] { "14", "5" }, Store.ReadFromFile("Lines.txt"));
            // WriteListToFile also replaces the file, and later appends go after its lines.
            Store.WriteListToFile(new List<string> { "c.jpg" }, "Lines.txt");
            Store.AppendText("d.jpg", "Lines.txt");
            Assert.Equal(new[] { "c.jpg", "d.jpg" }, Store.ReadFromFile("Lines.txt"));
            Store.WriteListToFile(new List<string>(), "Lines.txt");
            Assert.Empty(Store.ReadFromFile("Lines.txt"));
        }

        [Fact]
        public void CustomChoiceFollowsSlideshowOrder()
        {
            LocalPictureChooser chooser = new LocalPictureChooser(Store);
            WallpaperSetter setter = new WallpaperSetter(Store);
            Store.WriteText("custom", "SlideshowMode.txt");
            // "gone.jpg" is not in the library and beach.jpg is disliked, so both must be skipped.
            Store.WriteListToFile(new List<string> { "sea.jpg", "gone.jpg", "beach.jpg", "cat.jpg" }, "SelectedPictures.txt");
            Store.AppendText("beach.jpg", "Disliked.txt");
            List<string> chosen = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                MediaPicture picture = chooser.GetPhoto();
                chosen.Add(picture.Name);
                setter.SetWallpaperToPicture(picture);
            }
            // Trace: sea.jpg comes first. Next, gone.jpg (missing) and beach.jpg (disliked) are
            // passed over, giving cat.jpg. Then the list wraps back to sea.jpg.
            Assert.Equal(new[] { "sea.jpg", "cat.jpg", "sea.jpg" }, chosen);

            Store.WriteListToFile(new List<string> { "beach.jpg", "gone.jpg" }, "SelectedPictures.txt");
            // When every selected name is missing or disliked, no picture is returned.
            Assert.Null(chooser.GetPhoto());
        }

        [Fact]
        public void MagicChoiceSkipsDislikedAndCurrent()
        {
            LocalPictureChooser chooser = new LocalPictureChooser(Store);
            // A wallpaper is set before the first magic pick, so the chooser has a current
            // wallpaper to avoid.
            new WallpaperSetter(Store).SetWallpaperToPicture(chooser.GetDefaultWallpaper());
            Store.WriteText("magic", "SlideshowMode.txt");
            Store.AppendText("beach.jpg", "Disliked.txt");
            new WallpaperSetter(Store).SetWallpaperToPicture(chooser.GetPhoto());
            for (int i = 0; i < 10; i++)
            {
                // Beach.jpg is disliked, so it must never come up, whatever the random pick.
                Assert.NotEqual("beach.jpg", chooser.GetPhoto().Name);
            }
            string current = Wallpaper();
            // Only sea.jpg and cat.jpg are allowed, and the current one is skipped, so the pick
            // must be the other one.
            Assert.Equal(current == "sea.jpg" ? "cat.jpg" : "sea.jpg", chooser.GetPhoto().Name);

            Store.AppendText("cat.jpg", "Disliked.txt");
            Store.AppendText("sea.jpg", "Disliked.txt");
            // With every library picture disliked, the chooser falls back to the default lock
            // screen picture.
            Assert.Equal("DefaultLockScreen.jpg", chooser.GetPhoto().Name);
        }

        [Fact]
        public void RemovePicturesTakesUnsortedIndices()
        {
            AppSetting setting = new AppSetting(Store);
            setting.slideshow = new ObservableCollection<PictureViewModel>();
            foreach (string name in new[] { "a", "b", "c", "d", "e" })
            {
                setting.slideshow.Add(new PictureViewModel { Name = name });
            }
            // The indices are given out of order. Index 3 (d) and index 0 (a) must both go, and
            // the list that is left is also written to SelectedPictures.txt.
            setting.RemovePictures(new List<int> { 3, 0 });
            Assert.Equal(new[] { "b", "c", "e" }, setting.GetSlideshowPictureNames());
            Assert.Equal(new[] { "b", "c", "e" }, Read("SelectedPictures.txt"));
        }

        [Fact]
        public void SlideshowModeFromFile()
        {
            AppSetting setting = new AppSetting(Store);
            // A new setting starts in OOBE mode before any mode is loaded.
            Assert.Equal(App.Mode.OOBE, setting.slideshowMode);
            Store.WriteText("custom", "SlideshowMode.txt");
            setting.LoadSlideshowMode();
            Assert.Equal(App.Mode.Custom, setting.slideshowMode);
            Store.WriteText("Custom", "SlideshowMode.txt");
            setting.LoadSlideshowMode();
            // The match is case-sensitive: "Custom" does not read as Custom and gives Magic
            // instead.
            Assert.Equal(App.Mode.Magic, setting.slideshowMode);
        }

        [Fact]
        public void SlideshowMatchesPicturesByName()
        {
            AppSetting setting = new AppSetting(Store);
            setting.AddPictureViewList(new List<PictureViewModel>
            {
                new PictureViewModel { Name = "a" }, new PictureViewModel { Name = "b" }, new PictureViewModel { Name = "a" }
            });
            // The second "a" is not added again, so pictures with the same name count as
            // duplicates.
            Assert.Equal(new[] { "a", "b" }, setting.GetSlideshowPictureNames());
            // A separate instance with the same name is found and removed, so pictures are matched
            // by name.
            Assert.True(setting.slideshow.Remove(new PictureViewModel { Name = "b" }));
        }

        [Fact]
        public void ConvertersRules()
        {
            BooleanToVisibilityConverter visibility = new BooleanToVisibilityConverter();
            CultureInfo culture = CultureInfo.InvariantCulture;
            Assert.Equal(Visibility.Visible, visibility.Convert(true, typeof(Visibility), null, culture));
            // The "inverted" parameter flips the result.
            Assert.Equal(Visibility.Collapsed, visibility.Convert(true, typeof(Visibility), "inverted", culture));
            // Null counts as false, giving Collapsed.
            Assert.Equal(Visibility.Collapsed, visibility.Convert(null, typeof(Visibility), null, culture));
            Assert.Equal(Visibility.Visible, visibility.Convert(null, typeof(Visibility), "inverted", culture));
            // Asking for any target type other than the one the converter makes throws.
            Assert.Throws<InvalidOperationException>(() => visibility.Convert(true, typeof(string), null, culture));

            BooleanToThicknessConverter thickness = new BooleanToThicknessConverter();
            // True gives a uniform thickness of 3 and null gives 0.
            Assert.Equal(new Thickness(3), thickness.Convert(true, typeof(Thickness), null, culture));
            Assert.Equal(new Thickness(0), thickness.Convert(null, typeof(Thickness), null, culture));
            Assert.Throws<InvalidOperationException>(() => thickness.Convert(true, typeof(Visibility), null, culture));

            SelectionModeToThicknessConverter mode = new SelectionModeToThicknessConverter();
            Assert.Equal(new Thickness(0), mode.Convert(SelectionMode.Single, typeof(Thickness), null, culture));
            // Multiple selection gives a thickness of 3 and Single gives 0.
            Assert.Equal(new Thickness(3), mode.Convert(SelectionMode.Multiple, typeof(Thickness), null, culture));
            Assert.Throws<InvalidOperationException>(() => mode.Convert(SelectionMode.Single, typeof(Visibility), null, culture));
        }
    }
}
