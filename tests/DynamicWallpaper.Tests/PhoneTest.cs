/*
 * Sets up a fresh picture library on disk for each test and starts the phone on it, then gives the
 * tests helpers for sending commands, reading stored line files and getting the current wallpaper
 * name. Tests run one at a time, since Device is reached only through static calls that every test
 * shares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using DynamicWallpaper.Common;
using WindowsPhone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DynamicWallpaper.Tests
{
    // A new phone for each test, its library: Empty/, Holiday/beach.jpg, Holiday/sea.jpg, Home/cat.jpg.
    public abstract class PhoneTest
    {
        /// <summary>
        /// The GUID in "N" form makes a new folder name for each test instance, so no test sees
        /// pictures left by another.
        /// </summary>
        protected readonly string Pictures = Path.Combine(Path.GetTempPath(), "dw-pictures-" + Guid.NewGuid().ToString("N"));
        protected readonly IsoStore Store = new IsoStore(IsolatedStorageFile.GetUserStoreForApplication());

        protected PhoneTest()
        {
            string image = Path.Combine(AppContext.BaseDirectory, "DefaultLockScreen.jpg");
            Directory.CreateDirectory(Path.Combine(Pictures, "Empty"));
            Directory.CreateDirectory(Path.Combine(Pictures, "Holiday"));
            Directory.CreateDirectory(Path.Combine(Pictures, "Home"));
            // One image is copied under three names, so the pictures differ only by name and
            // folder.
            File.Copy(image, Path.Combine(Pictures, "Holiday", "beach.jpg"));
            File.Copy(image, Path.Combine(Pictures, "Holiday", "sea.jpg"));
            File.Copy(image, Path.Combine(Pictures, "Home", "cat.jpg"));
            // Started only after the library is in place, so the phone finds all of it.
            Device.Start("DynamicWallpaper", Pictures);
        }

        // Runs the host's commands and returns the screen after the last.
        protected static string Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                Device.Run(command);
            }
            // With no commands given, this just returns the current screen.
            return Device.Screen();
        }

        protected List<string> Read(string file)
        {
            return Store.ReadFromFile(file);
        }

        protected static string Wallpaper()
        {
            return LocalPictureChooser.GetCurrentWallpaperName();
        }
    }
}
