namespace Crash
{
    using System.Collections.Generic;

    /// <summary>
    /// Supplies the product's own files for a crash report.
    /// </summary>
    public interface ICrashExtraFiles
    {
        /// <summary>
        /// Gets the files to add to the report.
        /// </summary>
        /// <param name="projectPath">Path to the current project file, or null when none is open.</param>
        IEnumerable<CrashExtraFile> GetExtraFiles(string projectPath);
    }
}
