using System;
using System.Diagnostics;
using System.Windows;
using Microsoft.Phone.Scheduler;
using System.IO.IsolatedStorage;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using DynamicWallpaper.Common;

namespace DynamicWallpaper.Agent
{
    public class ScheduledAgent : ScheduledTaskAgent
    {
        private const int CUSHION = 10; //In minutes, how long before next wallpaper should be invoked
        private const int DEFAULT_FREQUENCY = 2;   //In hours, how often the scheduled wallpaper may change
        private static volatile bool _classInitialized;
        private IsoStore isoStore;
        private PhotoGetter photoGetter;

	/// <summary>
	/// Constructor
	/// </summary>
        public ScheduledAgent()
	{
            try
            {
                if (!_classInitialized)
                {
                    // The static flag makes each process subscribe the unhandled-exception handler
                    // only once, even if several agent instances are created.
                    _classInitialized = true;
                    // Subscribe to the managed exception handler
                    Deployment.Current.Dispatcher.BeginInvoke(delegate
                    {
                        Application.Current.UnhandledException += ScheduledAgent_UnhandledException;
                    });
                }
                isoStore = new IsoStore(IsolatedStorageFile.GetUserStoreForApplication());
                photoGetter = new LocalPictureChooser(isoStore);
            }
            catch (Exception e)
            {
                ErrorReporter.ReportException(e, "A problem occured while starting the background agent");
            }
	}

        /// <summary>
        /// Code to execute when an unhandled exception occurs.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScheduledAgent_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
            ErrorReporter.ReportException(e.ExceptionObject, "unhandled Agent exception");
        }

        /// <summary>
        /// Agent that runs a scheduled task
        /// </summary>
        /// <param name="task">
        /// The invoked task
        /// </param>
        /// <remarks>
        /// This method is called when a periodic or resource intensive task is invoked
        /// </remarks>
        protected override void OnInvoke(ScheduledTask task)
        {
            try
            {
                if (Windows.Phone.System.UserProfile.LockScreenManager.IsProvidedByCurrentApplication) //Confirm the app is still the lock screen provider
                {
                    double frequency = DEFAULT_FREQUENCY;
                    List<string> freqContents = isoStore.ReadFromFile("WallpaperFrequency.txt");
                    if (freqContents.Count > 0)
                    {
                        // The first line of the file holds the interval in hours, and it may be
                        // fractional, written in the invariant culture.
                        frequency = Convert.ToDouble(freqContents[0], System.Globalization.CultureInfo.InvariantCulture);
                    }

                    DateTime now = DateTime.Now;
                    
                    string[] startTimeContents = isoStore.ReadFromFile("AgentStartTime.txt").ToArray();
                    if (startTimeContents.Length == 0) //Then there is no newer agent start time, so use this agents start time
                    {
                        startTimeContents = new string[2];
                        // The first stored start is 30 minutes before now, so with the default 2
                        // hours the first run is outside the window (0.5 and 0.667 hours both
                        // exceed 0.1667).
                        DateTime halfHourAgo = now - new TimeSpan(0, 30, 0);
                        startTimeContents[0] = halfHourAgo.Hour.ToString();
                        startTimeContents[1] = halfHourAgo.Minute.ToString();
                        string storeContent = startTimeContents[0] + "\n" + startTimeContents[1];
                        isoStore.WriteText(storeContent, "AgentStartTime.txt");
                    }

                    //Fix to actual time of day agent is set to begin
                    DateTime startTimeToday = new DateTime(now.Year, now.Month, now.Day, Convert.ToInt32(startTimeContents[0]), Convert.ToInt32(startTimeContents[1]), 0);

                    TimeSpan interval = now >= startTimeToday ? now - startTimeToday : now - startTimeToday.AddDays(-1);

                    if (timeIsWithinCushion(interval, frequency)) //Then time to change wallpaper
                    {
                        WallpaperSetter wallpaperSetter = new WallpaperSetter(isoStore);
                        MediaPicture photo = photoGetter.GetPhoto();
                        // Without a photo, the current wallpaper stays as it is.
                        if (photo != null)
                        {
                            wallpaperSetter.SetWallpaperToPicture(photo);
                        }
                    }
                }
                else
                {
                    // Removes old pictures from the shared folder, keeping the one named as the
                    // current wallpaper.
                    isoStore.CleanDirectory("Shared/ShellContent", LocalPictureChooser.GetCurrentWallpaperName());
                    // Stops this agent from being scheduled again, because the app no longer
                    // provides the lock screen.
                    Abort();
                }
            }
            catch (Exception e)
            {
                ErrorReporter.ReportException(e, "A problem with the background agent occured");
            }
            finally
            {
                // The scheduler is told the run finished on every path, including after Abort or a
                // reported exception.
                NotifyComplete();
            }
        }

        private bool timeIsWithinCushion(TimeSpan interval, double frequency)
        {
            TimeSpan cushioning = new TimeSpan(0, CUSHION, 0);
            //Change image if time is within the cushion 
            if (interval.TotalHours % frequency <= (double)CUSHION/60)
            {
                return true;
            }
            else
            {
                // Shifting forward by the cushion also catches runs up to CUSHION minutes early;
                // 3.9 hours becomes 4.0667, and 4.0667 % 2 = 0.0667 ≤ 0.1667.
                interval = interval.Add(cushioning);
                return interval.TotalHours % frequency <= (double)CUSHION / 60;
            }
        }
    }
}
