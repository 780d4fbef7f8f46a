namespace CodeBase.Helper
{
    using System.IO;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceIdentification;

    /// <summary>
    /// File transfer helper class.
    /// </summary>
    public static partial class FileTransferHelper
    {
        /// <summary>
        /// File download for CDS object at target.
        /// </summary>
        /// <param name="project">The <see cref="IProject"/>.</param>
        /// <param name="stream">The source file stream.</param>
        /// <param name="targetFileName">The target file name.</param>
        public static void FileDownload(IProject project, Stream stream, string targetFileName)
        {
            // The download always targets the project's active application.
            FileDownload(project.Handle, project.ActiveApplication, stream, targetFileName);
        }
    }
}
