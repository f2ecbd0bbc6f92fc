namespace MemoryDiagnostics
{
    /// <summary>
    /// A named snapshot of the memory usage at a point in time
    /// </summary>
    public class MemoryCheckpoint
    {
        /// <summary>
        /// Only this assembly creates checkpoints. Text and usage are fixed once constructed.
        /// </summary>
        internal MemoryCheckpoint(string text, long memoryUsage)
        {
            Text = text;
            MemoryUsage = memoryUsage;
        }

        public string Text { get; private set; }

        public long MemoryUsage { get; private set; }
    }
}
