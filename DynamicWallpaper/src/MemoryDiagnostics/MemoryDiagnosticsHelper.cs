using System;
using System.Diagnostics;
using System.Threading;

namespace MemoryDiagnostics
{
    /// <summary>
    /// Writes the app's memory use to the debug output every interval until the app ends.
    /// </summary>
    public static class MemoryDiagnosticsHelper
    {
        private static Timer timer;
        private static bool forceGc;

        public static void Start(TimeSpan timespan, bool forceGc)
        {
            MemoryDiagnosticsHelper.forceGc = forceGc;
            timer = new Timer(Sample, null, TimeSpan.Zero, timespan);
        }

        private static void Sample(object state)
        {
            // Collecting first, when asked, leaves only the memory still in use.
            Debug.WriteLine("Memory usage: " + GC.GetTotalMemory(forceGc) + " bytes");
        }
    }
}
