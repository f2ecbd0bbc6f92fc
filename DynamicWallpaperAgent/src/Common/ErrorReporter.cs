using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Windows;

namespace DynamicWallpaper.Common
{
    /// <summary>
    /// Keeps a failure of the app or the agent in isolated storage until the app shows it.
    /// </summary>
    public static class ErrorReporter
    {
        private const string ReportFile = "ErrorReport.txt";

        public static void ReportException(Exception e, string title)
        {
            IsoStore isoStore = new IsoStore(IsolatedStorageFile.GetUserStoreForApplication());
            isoStore.WriteText(title + "\n" + e.ToString(), ReportFile);
        }

        //Shows a recorded report once, then deletes it
        public static void CheckForPreviousException()
        {
            IsoStore isoStore = new IsoStore(IsolatedStorageFile.GetUserStoreForApplication());
            List<string> report = isoStore.ReadFromFile(ReportFile);
            if (report.Count > 0)
            {
                isoStore.DeleteFile(ReportFile);
                MessageBox.Show(string.Join("\n", report));
            }
        }
    }
}
