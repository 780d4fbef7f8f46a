// Stands in for the Microsoft.Deployment.Compression library's ArchiveInfo, which no registry serves.
namespace Microsoft.Deployment.Compression
{
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// An archive file on disk that files are packed into.
    /// </summary>
    public abstract class ArchiveInfo
    {
        protected ArchiveInfo(string path)
        {
            this.FullName = Path.GetFullPath(path);
        }

        public string FullName { get; }

        /// <summary>
        /// Packs sourceFileNames[i] (relative to sourceDirectory when it is given) under the entry
        /// name fileNames[i]; with no names, each file keeps its own name. An existing archive is
        /// replaced.
        /// </summary>
        public abstract void PackFiles(string sourceDirectory, IList<string> sourceFileNames, IList<string> fileNames);
    }
}
