namespace Crash
{
    /// <summary>
    /// A file added to the crash report archive.
    /// </summary>
    public class CrashExtraFile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CrashExtraFile"/> class.
        /// </summary>
        /// <param name="fileName">The entry name of the file in the archive.</param>
        /// <param name="file">The path of the file on disk.</param>
        public CrashExtraFile(string fileName, string file)
        {
            this.FileName = fileName;
            this.File = file;
        }

        /// <summary>
        /// Gets the entry name of the file in the archive.
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// Gets the path of the file on disk.
        /// </summary>
        public string File { get; }
    }
}
