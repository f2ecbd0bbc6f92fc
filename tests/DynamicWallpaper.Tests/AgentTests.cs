/*
 * Runs the background agent through the host's "agent" command after the constructor has chosen
 * the magic slideshow. It checks when a run changes the wallpaper, what happens once the app is no
 * longer the lock screen provider, how a failure reaches the next launch, and that a half-hour
 * frequency survives a comma-decimal culture. Tests set the start time by rewriting
 * AgentStartTime.txt, then compare Wallpaper() before and after a run.
 */
using System;
using System.Globalization;
using System.IO.IsolatedStorage;
using Xunit;

namespace DynamicWallpaper.Tests
{
    // The background agent as the phone's scheduler runs it, with the app as provider in magic mode.
    public class AgentTests : PhoneTest
    {
        public AgentTests()
        {
            Do("tap Magic Slideshow");
        }

        private void StartedAt(DateTime start)
        {
            // Only hour and minute are stored, one per line, with no date, which is why a start 30
            // minutes ahead reads as 23 h 30 min ago.
            Store.WriteText(start.Hour + "\n" + start.Minute, "AgentStartTime.txt");
        }

        [Fact]
        public void DueRunChangesWallpaper()
        {
            string before = Wallpaper();
            // Two hours back is one full period at the 2-hour frequency the settings page shows as
            // selected, so the run is due.
            StartedAt(DateTime.Now.AddHours(-2));
            Assert.Contains("agent: run completed", Do("agent"));
            Assert.NotEqual(before, Wallpaper());
        }

        [Fact]
        public void RunBetweenPeriodsLeavesWallpaper()
        {
            string before = Wallpaper();
            StartedAt(DateTime.Now.AddHours(-1));
            Do("agent");
            Assert.Equal(before, Wallpaper());
        }

        [Fact]
        public void StartLaterInTheDayCountsFromTheDayBefore()
        {
            // Started 23 h 30 min ago by the clock: three quarters into a 2-hour period, not due.
            string before = Wallpaper();
            StartedAt(DateTime.Now.AddMinutes(30));
            Do("agent");
            Assert.Equal(before, Wallpaper());
        }

        [Fact]
        public void NoLongerProviderCleansUpAndStops()
        {
            Do("tap skip");
            string current = Wallpaper();
            string screen = Do("provider off", "agent");
            Assert.Equal(new[] { current }, IsolatedStorageFile.GetUserStoreForApplication().GetFileNames("Shared/ShellContent/*"));
            // The scheduled list is empty once the agent has unscheduled itself; "\r" is stripped
            // so the "\n" matches on Windows line endings.
            Assert.Contains("scheduled: \n", screen.Replace("\r", ""));
            Assert.Contains("agent: not scheduled", Do("agent"));
        }

        [Fact]
        public void FailureIsReportedOnceOnNextLoad()
        {
            Store.WriteText("often", "WallpaperFrequency.txt");
            Do("agent", "back");
            Assert.Contains("message: A problem with the background agent occured", Do("launch"));
            Assert.DoesNotContain("message:", Do("back", "launch"));
        }

        [Fact]
        public void HalfHourFrequencyKeepsOnACommaLocale()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Do("tap settings", "select Frequency_Picker 0", "back");
                Assert.Contains("picker Frequency_Picker: *30 minutes", Do("tap settings"));
                string before = Wallpaper();
                StartedAt(DateTime.Now.AddMinutes(-30));
                Do("back", "agent");
                Assert.NotEqual(before, Wallpaper());

                // A comma-written half hour is not read as 30 minutes: the picker falls back to 2
                // hours, so the frequency saved above must be stored independently of the culture.
                Store.WriteText("0,5", "WallpaperFrequency.txt");
                Assert.Contains("picker Frequency_Picker: 30 minutes, *2 hours", Do("tap settings"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
