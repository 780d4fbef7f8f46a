namespace CodeBase.Helper
{
    using System;
    using System.IO;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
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

        /// <summary>
        /// File download to the PLC device of an application, shown as a lengthy operation.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="applicationGuid">The application whose PLC device receives the file.</param>
        /// <param name="stream">The source file stream.</param>
        /// <param name="targetFileName">The target file name.</param>
        public static void FileDownload(int projectHandle, Guid applicationGuid, Stream stream, string targetFileName)
        {
            IProgressCallback progress = ((IEngine3)AP.Deps.Engine).StartLengthyOperation();
            progress.NextTask(Strings.FileTransferHelper_Initialize, 3, string.Empty);
            IMetaObjectStub plcDevice = CodeObject.Finder.GetPlcDeviceFrom(CodeObject.Stubber.ToStub(projectHandle, applicationGuid));
            IOnlineDevice8 onlineDevice = (IOnlineDevice8)AP.Deps.OnlineMgr.GetOnlineDevice(plcDevice.ObjectGuid);
            object connectionKey = new object();
            try
            {
                onlineDevice.SharedConnect(connectionKey);
                progress.TaskProgress(Strings.FileTransferHelper_Download);
                IFileDownload download = onlineDevice.CreateFileDownload(stream, targetFileName);
                download.EndDownload(download.BeginDownload(true, null, null));
                progress.TaskProgress(Strings.FileTransferHelper_Finish);
            }
            finally
            {
                onlineDevice.SharedDisconnect(connectionKey);
                progress.Finish();
            }
        }
    }
}
