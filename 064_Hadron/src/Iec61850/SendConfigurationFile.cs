/*
 * Before an application download to a matching PLC, exports the IEC 61850 server configuration to
 * a temporary .cid file and transfers it to a fixed path on the device. GetConfigurationFileStream
 * finds the server device through GenerateCode.Iec61850ServerInstance and runs the export command
 * into a fresh GUID-named temp folder. It then opens the result for reading, and the download
 * handler disposes the stream after the transfer. Nothing is sent when there is no server device
 * or the export produced no file.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Resources;
using CodeBase.Guids;
using CodeObject;


namespace Hadron.Iec61850
{
    [TypeGuid("{2F98CADE-600C-4F1C-AD27-A9D5456AF2E0}")]
    [SystemInterface("Hadron.Iec61850.SendConfigurationFile")]
    public class SendConfigurationFile
    {
        #region Constructors.

        public SendConfigurationFile()
        {
            ComponentManager.Singleton.AllSystemInstancesCreated += OnAllSystemInstancesCreated;
        }

        #endregion

        #region Methods.
        
        [Obsolete("MULTI-TARGET.")]
        private static Stream GetConfigurationFileStream(IProject project)
        {
            var stubMetaObject = GenerateCode.Iec61850ServerInstance;

            if (stubMetaObject != null)
            {
                var tempPath = Path.GetTempPath();
                // A new GUID folder for each download keeps files from earlier exports from
                // satisfying the File.Exists check below.
                var locationPath = Guid.NewGuid().ToString();
                var absolutePath = Path.Combine(tempPath, locationPath);
                Directory.CreateDirectory(absolutePath);

                // The file takes the project file's name with the extension swapped, so
                // Plant.project becomes Plant.cid.
                var configurationFileName = Path.ChangeExtension(Path.GetFileName(project.Path),
                    ConfigurationFileExtension);

                var configurationFilePath = Path.Combine(absolutePath, configurationFileName);

                AP.Deps.Engine.CommandManager.As<ICommandManager2>()
                    .ExecuteCommand(CommandGuids.Iec61850ExportCommand,
                        new[] { configurationFilePath, stubMetaObject.ObjectGuid.ToString() });

                // Export success is judged only by whether the file exists; a missing file yields
                // null.
                if (File.Exists(configurationFilePath))
                {
                    return File.OpenRead(configurationFilePath);
                }
            }

            return null;
        }

        private void OnBeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
        {
            var project = AP.Deps.Engine.Projects.PrimaryProject;
            var plcDeviceIdentification = Stubber.ToStub(project, e.ObjectGuid).GetPlcDeviceIdentificationFrom();
            if (!AP.NextoHX.Looks.Target.IsDevice(plcDeviceIdentification))
            {
                return;
            }

            using (var resourceDownloadStream = GetConfigurationFileStream(project))
            {
                if (resourceDownloadStream != null)
                {
                    CodeBase.Helper.FileTransferHelper.FileDownload(project, resourceDownloadStream, ConfigurationFilePath);
                }
            }
        }

        private void OnAllSystemInstancesCreated(object sender, EventArgs eventArgs)
        {
            AP.Deps.EventMgr.BeforeApplicationDownload += OnBeforeApplicationDownload;
        }

        #endregion

        #region Class attributes.

        private const string ConfigurationFileExtension = "cid";

        /// <summary>
        /// Destination path on the controller that the exported file is transferred to.
        /// </summary>
        private const string ConfigurationFilePath = "/elrevia/NextoApp/IEC61850.cid";

        #endregion
    }
}
