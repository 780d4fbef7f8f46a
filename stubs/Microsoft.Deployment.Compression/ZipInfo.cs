// Stands in for the Microsoft.Deployment.Compression.Zip library's ZipInfo, which no registry serves; hands the packing on to System.IO.Compression.
namespace Microsoft.Deployment.Compression.Zip
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;

    /// <summary>
    /// A zip archive on disk.
    /// </summary>
    public class ZipInfo : ArchiveInfo
    {
        public ZipInfo(string path)
            : base(path)
        {
        }

        public override void PackFiles(string sourceDirectory, IList<string> sourceFileNames, IList<string> fileNames)
        {
            if (sourceFileNames == null)
            {
                throw new ArgumentNullException(nameof(sourceFileNames));
            }

            if (fileNames != null && fileNames.Count != sourceFileNames.Count)
            {
                throw new ArgumentException("There must be one name for each source file.", nameof(fileNames));
            }

            if (File.Exists(this.FullName))
            {
                File.Delete(this.FullName);
            }

            using (ZipArchive archive = ZipFile.Open(this.FullName, ZipArchiveMode.Create))
            {
                for (int i = 0; i < sourceFileNames.Count; i++)
                {
                    string source = sourceDirectory == null ? sourceFileNames[i] : Path.Combine(sourceDirectory, sourceFileNames[i]);
                    string name = fileNames == null ? Path.GetFileName(sourceFileNames[i]) : fileNames[i];
                    archive.CreateEntryFromFile(source, name);
                }
            }
        }
    }
}
