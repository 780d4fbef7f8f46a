/*
 * Imports a DBC network description into a project by adding one ECU device per chosen ECU under a
 * selected J1939 manager device. CreateBatchArguments asks for the file and packs the project
 * handle, manager GUID, path and "True" into four strings, which ExecuteBatch parses back through
 * GetArguments. ExecuteBatch checks the manager and file, parses the DBC, logs the parser's
 * messages and can let the user narrow the ECU list before CreateDevices runs. CreateDevices wraps
 * all additions in one compound undo action and a lengthy operation, and calls AddEcu per ECU,
 * which creates the device and hands it to SetEcuConfiguration. The _variableCreator field is set
 * by ExecuteBatch and read by AddEcu and SetEcuConfiguration, so those two depend on ExecuteBatch
 * having run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorJ1939.Extensions;
using PELTELOR.ElreVia.DeviceEditorJ1939.Util;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.NetworkImport
{
    [TypeGuid("B5913C86-3868-4E4E-9313-F5FF06B79AD5")]
    public class ImportDbcNetworkCommand : IStandardCommand
    {
        public static readonly Guid GuidDeviceCmdCategory = new Guid("61ACA6D6-F298-47be-972E-99601E7E9410");

        /// <summary>
        /// Rebuilt from the PLC device on every ExecuteBatch, so names are made unique across the
        /// whole import; used both for ECU object names and when parameter groups are saved.
        /// </summary>
        private UniqueVariableCreator _variableCreator;

        /// <summary>
        /// Also passed to every BatchExecutionException this command throws, to identify the
        /// failing command.
        /// </summary>
        public string[] BatchCommand
        {
            get { return new string[] { "devices", "import_dbc_network" }; }
        }

        public Guid Category
        {
            get { return GuidDeviceCmdCategory; }
        }

        public string Description
        {
            get { return ImportNetworkCommandStrings.CommandDesc; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string Name
        {
            get { return ImportNetworkCommandStrings.CommandName; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        public void AddedToUI()
        {
        }

        /// <summary>
        /// Returns exactly the four arguments GetArguments accepts; the last is "True", so an
        /// interactive run always shows the content selection dialog.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            using (OpenFileDialog _fileDialogImport = new OpenFileDialog())
            {
                _fileDialogImport.Filter = ImportNetworkCommandStrings.dbcFiles;
                _fileDialogImport.Multiselect = false;
                _fileDialogImport.Title = ImportNetworkCommandStrings.SelectDbcFile;

                if (_fileDialogImport.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    // Relies on a manager being selected, which IsVisible checks before the
                    // command is offered in the context menu.
                    var managerDevice = GetSelectedJ1939ManagerDevice();
                    return new string[]
                    {
                        managerDevice.MetaObject.ProjectHandle.ToString(),
                        managerDevice.MetaObject.ObjectGuid.ToString(),
                        _fileDialogImport.FileName,
                        true.ToString()
                    };
                }
                else
                {
                    // Cancelling the dialog yields no arguments at all.
                    return Array.Empty<string>();
                }
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Clearing first leaves only this run's messages in the DBC import category.
            APEnvironment.MessageStorage.ClearMessages(DbcImportMessageCategory.Instance);

            GetArguments(arguments, out var projectHandle, out var objectGuid, out var filename, out var showSelectionDialog);

            IMetaObject deviceMetaObject = null;
            if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
            {
                deviceMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            }

            var managerDevice = deviceMetaObject.GetDeviceObject();
            var plcDevice = J1939Helper.GetPLCDevice(managerDevice);
            // The target must be of the J1939 manager type and J1939Helper must find a PLC device
            // for it; _variableCreator is built from that PLC device.
            if ((managerDevice == null) || (plcDevice == null) || (managerDevice.DeviceIdentification.Type != J1939Constants.MANAGER_TYPE))
            {
                throw new BatchExecutionException(BatchCommand, ImportNetworkCommandStrings.NoJ1939Manager);
            }

            // An empty path, or one AuthFile reports as missing, is rejected before any parsing.
            if (string.IsNullOrEmpty(filename) || !AuthFile.Exists(filename))
            {
                throw new BatchExecutionException(BatchCommand, string.Format(ImportNetworkCommandStrings.InvalidDBCFile, System.IO.Path.GetFileName(filename)));
            }

            _variableCreator = new UniqueVariableCreator(plcDevice);

            var dbcFile = new DbcFile(filename);
            var reporter = new ErrorReporter();
            var result = dbcFile.Parse(reporter);
            // Parser messages are stored before the result is checked, so they remain visible even
            // when the import stops on an invalid file.
            reporter.LogMessages.ForEach(msg => { APEnvironment.MessageStorage.AddMessage(DbcImportMessageCategory.Instance, new DbcImportMessage(msg)); });

            if (!result)
            {
                throw new BatchExecutionException(BatchCommand, string.Format(ImportNetworkCommandStrings.InvalidDBCFile, System.IO.Path.GetFileName(filename)));
            }

            var ecus = dbcFile.GetEcus();

            // Let the user choose which content to import
            if (showSelectionDialog)
            {
                // The model starts from all parsed ECUs; after OK its GetEcus replaces the full
                // list with the user's choice, and Cancel ends the command without creating
                // anything.
                var selectionModel = new DbcContentSelectionModel(ecus);
                using (var dialogSelector = new NetworkImport.Dialogs.DbcContentSelectionDialog())
                {
                    dialogSelector.Model = selectionModel;
                    dialogSelector.StartPosition = FormStartPosition.CenterParent;
                    if (dialogSelector.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
                    {
                        return;
                    }
                }
                ecus = selectionModel.GetEcus();
            }

            CreateDevices(managerDevice, ecus);
        }

        /// <summary>
        /// A failing ECU does not stop the loop: it is reported as an error message naming the ECU
        /// and its description, and the next ECU is tried.
        /// </summary>
        private void CreateDevices(IDeviceObject managerDevice, IReadOnlyCollection<Ecu> ecus)
        {
            var progressCallback = APEnvironment.Engine.StartLengthyOperation();
            var undoManager = APEnvironment.ObjectMgr.GetUndoManager(managerDevice.MetaObject.ProjectHandle);
            try
            {
                progressCallback.NextTask(ImportNetworkCommandStrings.ImportStatePreparing, -1, string.Empty);
                undoManager.BeginCompoundAction("Import DBC network");

                var factory = APEnvironment.CreateDeviceObjectFactory();
                // One description is used for every ECU; if none exists the exception leaves
                // through the finally block, which still closes the undo action and the progress
                // display.
                var ecuDeviceDescription = GetEcuDeviceDescription(managerDevice);
                if (ecuDeviceDescription == null)
                {
                    throw new BatchExecutionException(BatchCommand, ImportNetworkCommandStrings.NoJ1939EcuDevdesc);
                }

                progressCallback.NextTask(ImportNetworkCommandStrings.ImportStateEcuImport, ecus.Count, "ECU(s)");
                foreach (var ecu in ecus)
                {
                    progressCallback.TaskProgress(ecu.Name);
                    if (!AddEcu(factory, managerDevice, ecu, ecuDeviceDescription))
                    {
                        var message = new DbcImportMessage(new LogMessage { Type = Severity.Error, Text = string.Format(ImportNetworkCommandStrings.AddingEcuFailed, ecu.Name + " (" + ecu.Description + ")") });
                        APEnvironment.MessageStorage.AddMessage(DbcImportMessageCategory.Instance, message);
                    }
                }
            }
            finally
            {
                // Runs even when the try throws, so the compound action and the lengthy operation
                // are closed whenever the try was entered.
                progressCallback.NextTask(ImportNetworkCommandStrings.ImportStateFinalizing, -1, string.Empty);
                undoManager.EndCompoundAction();
                progressCallback.Finish();
            }
        }

        private static IDeviceDescription GetEcuDeviceDescription(IDeviceObject managerDevice)
        {
            IDeviceDescription dd = null;
            var repository = APEnvironment.DeviceRepository.GetAllDevices();

            // First try the devices of the manager's vendor, otherwise any matching device
            var sameVersion = repository.GetDevicesOfVendor(managerDevice.DeviceInfo.Vendor).GetMatchingChildDeviceDescriptions(managerDevice).Where(devdesc => devdesc.DeviceIdentification.Type == J1939Constants.DEVICE_TYPE).ToList();
            if (!sameVersion.Any())
            {
                // No device of the same vendor found, search for any
                sameVersion = repository.GetMatchingChildDeviceDescriptions(managerDevice).Where(devdesc => devdesc.DeviceIdentification.Type == J1939Constants.DEVICE_TYPE).ToList();
            }

            var sorted = new SortedList<Version, IDeviceDescription>();
            var sortedNonVersionDevices = new SortedList<string, IDeviceDescription>();
            foreach (var devdesc in sameVersion)
            {
                // A later description with the same version string replaces the earlier one.
                if (Version.TryParse(devdesc.DeviceIdentification.Version, out var version))
                {
                    sorted[version] = devdesc;
                }
                else
                {
                    sortedNonVersionDevices[devdesc.DeviceIdentification.Version] = devdesc;
                }
            }

            if (sorted.Any())
            {
                dd = sorted.Last().Value;
            }
            else if (sortedNonVersionDevices.Any())
            {
                dd = sortedNonVersionDevices.Last().Value;
            }

            return dd;
        }

        /// <summary>
        /// Offered only in context menus, and only when exactly one J1939 manager device is
        /// selected.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return bContextMenu && (GetSelectedJ1939ManagerDevice() != null);
        }

        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// Requires exactly four arguments: an int project handle, a GUID, a file name taken as is,
        /// and a bool read by bool.TryParse, so "True" or "false" in any case pass but "1" does
        /// not.
        /// </summary>
        private void GetArguments(IReadOnlyList<string> arguments, out int projectHandle, out Guid objectGuid, out string fileName, out bool showSelectionDialog)
        {
            if ((arguments == null) || (arguments.Count < 4))
            {
                // A null argument array is reported as zero arguments.
                throw new BatchTooFewArgumentsException(BatchCommand, (arguments != null) ? arguments.Count : 0, 4);
            }

            if (arguments.Count > 4)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Count, 4);
            }

            if (!int.TryParse(arguments[0], out projectHandle))
            {
                throw new BatchWrongArgumentTypeException(BatchCommand, 0, typeof(int).ToString());
            }

            if (!Guid.TryParse(arguments[1], out objectGuid))
            {
                throw new BatchWrongArgumentTypeException(BatchCommand, 1, typeof(Guid).ToString());
            }

            fileName = arguments[2];
            showSelectionDialog = false;
            if (!bool.TryParse(arguments[3], out showSelectionDialog))
            {
                throw new BatchWrongArgumentTypeException(BatchCommand, 3, typeof(bool).ToString());
            }
        }

        /// <summary>
        /// Creates a device from devdesc as a child of parentDevice, named from the ECU name made
        /// unique, and then configures it. A null device or an empty GUID from AddObject gives
        /// false, a configuration failure removes the new object again, and any exception also
        /// gives false.
        /// </summary>
        private bool AddEcu(IObjectFactory factory, IDeviceObject parentDevice, Ecu ecu, IDeviceDescription devdesc)
        {
            var success = false;

            try
            {
                var projectHandle = parentDevice.MetaObject.ProjectHandle;
                var objectGuid = parentDevice.MetaObject.ObjectGuid;
                // The parent's current number of sub-objects is passed to AddObject as the index.
                var index = parentDevice.MetaObject.SubObjectGuids.Length;

                var deviceObj = (IDeviceObject)factory.Create(new string[]
                {
                    devdesc.DeviceIdentification.Type.ToString(),
                    devdesc.DeviceIdentification.Id,
                    devdesc.DeviceIdentification.Version,
                    string.Empty,
                    "0",
                    projectHandle.ToString(),
                    objectGuid.ToString()
                });
                if (deviceObj != null)
                {
                    var variableName = J1939Helper.BuildIecIdentifier(ecu.Name);
                    // Two ECUs with the same name still get distinct object names through the
                    // shared creator.
                    var uniqueVariableName = _variableCreator.CreateUniqueIdentifier(variableName);
                    var ecuDeviceObjectGuid = APEnvironment.ObjectMgr.AddObject(projectHandle, objectGuid, Guid.NewGuid(), deviceObj, uniqueVariableName, index);
                    if (ecuDeviceObjectGuid != Guid.Empty)
                    {
                        // The factory is told about the object only after AddObject returned a
                        // real GUID.
                        factory.ObjectCreated(projectHandle, ecuDeviceObjectGuid);
                        if (SetEcuConfiguration(projectHandle, ecuDeviceObjectGuid, ecu))
                        {
                            success = true;
                        }
                        else
                        {
                            APEnvironment.ObjectMgr.RemoveObject(projectHandle, ecuDeviceObjectGuid);
                        }
                    }
                }
            }
            catch
            {
            }

            return success;
        }

        /// <summary>
        /// Writes preferred address, NAME and local flag through ECUConfigModel, then the
        /// transmitted and received point-to-point parameter groups through J1939PGConfigHelper.
        /// Returns true only if every step ran without an exception.
        /// </summary>
        private bool SetEcuConfiguration(int projectHandle, Guid objectGuid, Ecu ecu)
        {
            var success = false;

            IMetaObject metaObject = null;
            IConnector ecuConnector = null;
            try
            {
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
                var deviceObject = metaObject.GetDeviceObject();
                ecuConnector = deviceObject.GetJ1939ECUConnector();

                (ecuConnector.HostParameterSet as IParameterSet5)?.BeginUpdate();

                var config = new ECUConfigModel();
                // The model is filled from the connector before three fields are overwritten and
                // written back.
                config.LoadData(ecuConnector);
                config.byAddress = ecu.PreferredAddress;
                // An ECU without a NAME object gets 0.
                config.ulName = ecu.EcuName?.Name ?? 0;
                config.bLocalDevice = ecu.LocalEcu;
                config.SaveData(ecuConnector);

                var txCfg = new J1939PGConfigHelper(true);
                txCfg.PgList = ecu.TxParameterGroups;
                txCfg.SavePGsToConfig(ecuConnector, _variableCreator);

                var rxCfg = new J1939PGConfigHelper(false);
                rxCfg.PgList = ecu.RxP2PParameterGroups;
                rxCfg.SavePGsToConfig(ecuConnector, _variableCreator);

                success = true;
            }
            catch
            {
            }
            finally
            {
                (ecuConnector?.HostParameterSet as IParameterSet5)?.EndUpdate();

                // Runs whether or not configuration succeeded, passing success on to SetObject.
                if ((metaObject != null) && metaObject.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(metaObject, success, null);
                }
            }

            return success;
        }

        /// <summary>
        /// Returns a device only when the primary project has exactly one selected node, that node
        /// is a device object and its type is the J1939 manager type; otherwise null.
        /// </summary>
        public static IDeviceObject GetSelectedJ1939ManagerDevice()
        {
            var selectedDevices = APEnvironment.Engine.Projects.PrimaryProject?.SelectedSVNodes;
            if ((selectedDevices == null) || (selectedDevices.Length == 0))
            {
                return null;
            }

            if (selectedDevices.Length > 1)
            {
                return null;
            }

            var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(selectedDevices[0].ProjectHandle, selectedDevices[0].ObjectGuid);
            // The stub's type is checked first, so only device objects are opened for reading.
            if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
            {
                var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(selectedDevices[0].ProjectHandle, selectedDevices[0].ObjectGuid);
                if (metaObject != null)
                {
                    var deviceObject = (IDeviceObject)metaObject.Object;
                    if (deviceObject.DeviceIdentification.Type == J1939Constants.MANAGER_TYPE)
                    {
                        return deviceObject;
                    }
                }
            }

            return null;
        }
    }
}
