/*
 * Imports a safety project file into the open primary project, as the batch command "project
 * importsafety". CreateBatchArguments asks the user for the file. ExecuteBatch pauses
 * ObjectsImportedManager, then opens and validates the safety project and condenses it into a
 * ProjectResume. It then checks names and rack slots, installs device descriptions, exchange GVLs,
 * Profibus modules and safety CPUs with their logical devices, and records the import. The checks
 * collect their errors in CompilationMessageStore, and any error among them aborts the import with
 * one ImportSafetyException. ProjectResume's lazy collections give valid results only when they
 * are first enumerated after Create has filled its dictionaries.
 */
namespace SafetySupport.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Compression.Zip;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ProjectArchive;
    using CodeBase.Extensions;
    using CodeBase.Messages;
    using CodeObject;
    using AP = SafetySupport.AP;
    using DeviceDataBase = Evsatro.Devices.DeviceData.DevicesBase.DeviceDataBase;
    using ModuleDataBase = Evsatro.Devices.DeviceData.DevicesBase.ModuleDataBase;
    using RackDataBase = Evsatro.Devices.DeviceData.DevicesBase.RackDataBase;
    using Evsatro.Devices.ShapeControllers.Modules;
    using Evsatro.WHSB;
    using CpuDataBase = Evsatro.Devices.DeviceData.DevicesBase.CpuDataBase;
    using DeviceBase = Evsatro.Devices.ShapeControllers.DevicesBase.DeviceBase;
    using ModuleBase = Evsatro.Devices.ShapeControllers.DevicesBase.ModuleBase;

    /// <summary>
    /// Standard command that copies a safety project's devices and mappings into the primary
    /// project. All of its work is done by static helpers, which share no state besides
    /// ObjectsImportedManager and CompilationMessageStore.
    /// </summary>
    [TypeGuid("{c33dcc57-fd54-4fd8-9a2c-8dd1239d6a08}")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "TODO: Fix and remove this when possible.")]
    internal class ImportSafetyProjectCommand : IStandardCommand
    {
        /// <summary>
        /// Name of the auxiliary file entry in the safety project. ValidateSafetyProject requires
        /// it to exist, and InstallDevicesDescriptions reads it as a zip archive of device
        /// descriptions.
        /// </summary>
        private const string SafetyRelatedAuxFilename = "6469fae4-f183-44eb-a4f4-67fc7fc3cfbc";

        /// <summary>
        /// InstallSafetyCpus compares a logical device's DeviceIdentification.Type with this value,
        /// and then passes the same value as the connector id when it enables always-mapping.
        /// </summary>
        private const int SoftMotionAxisWhsbDeviceType = 152;

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1311:StaticReadonlyFieldsMustBeginWithUpperCaseLetter", Justification = "TODO: Fix and remove this when possible.")]
        private static readonly Guid _deviceRepositoryArchiveGuid = new Guid("{0c63867f-2b92-4c54-9f06-a94c6a675069}");

        public string[] BatchCommand
        {
            // Two tokens that select this command from the batch interface.
            get { return new[] { "project", "importsafety" }; }
        }

        public Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public string Name
        {
            get { return Strings.ImportSafetyProjectCommand_Name; }
        }

        public string Description
        {
            get { return Strings.ImportSafetyProjectCommand_Description; }
        }

        public string ToolTipText
        {
            get { return this.Description; }
        }

        public Guid Category
        {
            get { return Constants.ObjectCommandCategoryGuid; }
        }

        [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1000:KeywordsMustBeSpacedCorrectly", Justification = "TODO: Fix and remove this when possible")]
        public bool Enabled
        {
            // Each check below can only disable the command. It returns true only after the
            // project, license, CPU model and redundancy checks all pass.
            get
            {
                IProject project = AP.Projects.PrimaryProject;
                if (project == null)
                {
                    return false;
                }

                // The safety-import feature is checked only when the license is valid. With an
                // invalid license this check is skipped and the command can stay enabled.
                if (Key.SoftwareInformation.Instance.License.IsValid && !AP.Deps.LicenseFeatures.IsSafetyImportAllowed())
                {
                    return false;
                }

                int projectHandle = project.Handle;
                // A null CPU device leaves both model flags false, so only the compact CPU and
                // redundancy checks can still disable the command.
                IDeviceObject cpuDevice = Evsatro.Devices.ElreViaDeviceHelper.GetCpuDevice(projectHandle);
                bool isNx3003Selected = cpuDevice?.DeviceIdentification.Id == Evsatro.Devices.ShapeControllers.Modules.NX3003.DeviceIdentificationId;
                bool isNx5001Selected = cpuDevice?.DeviceIdentification.Id == NX5001.DeviceIdentificationId ||
                                        cpuDevice?.DeviceIdentification.Id == Evsatro.Devices.ShapeControllers.Modules.NX5101.DeviceIdentificationId;
                // The command is off for compact CPUs and for NX3003, NX5001 or NX5101 CPUs.
                bool enableImportSafetyProject = !Evsatro.Devices.CompactPlcHelper.HasCompactCpu(projectHandle) && !isNx3003Selected && !isNx5001Selected;

                if (!enableImportSafetyProject)
                {
                    return false;
                }

                // REDUNDANCY.
                if (Evsatro.Devices.Configurations.Helpers.RedundancyHelper.IsClusterRedundantEnabled(projectHandle))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Shown in the main menu only, never in a context menu.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            // The dialog is disposed when the using block ends. The chosen path is copied out
            // first, as the single element that ExecuteBatch expects.
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                SafetyProjectFile safetyProjectFile = ObjectsImportedManager.Instance.SafetyProjectFile;

                openFileDialog.Title = Strings.ImportSafetyProjectCommand_SelectSafetyProject;
                openFileDialog.Filter = Strings.ImportSafetyProjectCommand_SelectSafetyProjectFilters;
                openFileDialog.Multiselect = false;
                // When a safety project was imported before, the dialog starts in its folder with
                // its file name already selected.
                if (safetyProjectFile != null)
                {
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(safetyProjectFile.FullName);
                    openFileDialog.FileName = Path.GetFileName(safetyProjectFile.FullName);
                }

                if (openFileDialog.ShowDialog(AP.Deps.FrameForm) == DialogResult.OK)
                {
                    return new[] { openFileDialog.FileName };
                }
            }

            // A cancelled dialog gives null, which means there is nothing to run.
            return null;
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Exactly one argument is accepted: the path of the safety project file.
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            if (arguments.Length < 1)
            {
                throw new BatchTooFewArgumentsException(arguments, arguments.Length, 1);
            }

            if (arguments.Length > 1)
            {
                throw new BatchTooManyArgumentsException(arguments, arguments.Length, 1);
            }

            IProject primaryProject = AP.Projects.PrimaryProject;

            if (primaryProject == null)
            {
                throw new InvalidOperationException(Strings.ImportSafetyProjectCommand_NoProjectException);
            }

            // The objects-modifying manager is taken before the try block, so the finally block
            // can always flush its cache.
            Evsatro.WHSB.IObjectsModifyingManager objectsModifyingManager = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<Evsatro.WHSB.IObjectsModifyingManager>();

            try
            {
                // Sets the importing flag and suspends the manager before anything changes. The
                // finally block below undoes both even when the import throws.
                ObjectsImportedManager.Instance.IsImportingSafetyProject = true;

                ObjectsImportedManager.Instance.SuspendAll();

                // Forgets the objects from any earlier import, so that only objects added during
                // this run get recorded.
                ObjectsImportedManager.Instance.RemoveAllObjectsImported();

                objectsModifyingManager.ActiveManager();

                // Clears old messages, because CheckSafetyProjectToImport throws if the store
                // holds any error after its checks.
                CompilationMessageStore.ClearMessages();

                FileInfo safetySoftwareFile = new FileInfo(arguments[0]);
                // True only when the safety project had logical or logical-exchange devices. That
                // choice decides which information message the user sees.
                bool importedAnyProfibusDevice = ImportSafetyProjectCommand.ImportProject(primaryProject.Handle, safetySoftwareFile);

                // Records the imported objects together with the source file. This runs only if
                // ImportProject returned without throwing.
                ObjectsImportedManager.Instance.Save(primaryProject.Handle, safetySoftwareFile);

                if (importedAnyProfibusDevice)
                {
                    AP.MessageService.Information(Strings.ImportSafetyProjectCommand_SuccessfullyImported);
                }
                else
                {
                    AP.MessageService.Information(Strings.ImportSafetyProjectCommand_NothingImported);
                }
            }
            finally
            {
                // Flushes the cached object changes and resumes the manager in every case,
                // including after a validation exception.
                objectsModifyingManager.SaveAllObjectsInCache();
                ObjectsImportedManager.Instance.IsImportingSafetyProject = false;
                ObjectsImportedManager.Instance.ResumeAll();
            }
        }

        /// <summary>
        /// Throws ImportSafetyException unless the opened project carries the expected profile
        /// name, has the safety auxiliary file and contains exactly one device node among the
        /// project structure's nodes.
        /// </summary>
        private static void ValidateSafetyProject(int safetyProjectHandle)
        {
            IProject safetyProject = Finder.GetProject(safetyProjectHandle);

            Profile profile;
            string profileName;
            safetyProject.GetProfile(out profile, out profileName);
            const string MasterToolSafetyProfileVendor = "MasterTool Safety";
            // The profile name must match the constant exactly, case included.
            if (profileName != MasterToolSafetyProfileVendor)
            {
                throw new ImportSafetyException(Strings.ImportSafetyProjectCommand_ProjectNotSaveByMasterToolSafety);
            }

            // A project with the right profile but without the auxiliary entry gets its own error
            // message.
            if (!AP.Deps.ObjectMgr.ExistsAuxiliaryFileEntry(safetyProjectHandle, ImportSafetyProjectCommand.SafetyRelatedAuxFilename))
            {
                throw new ImportSafetyException(Strings.ImportSafetyProjectCommand_ProjectSaveByMasterToolSafetyLite);
            }

            // Counts the nodes whose object type is a device, so that exactly one PLC must be
            // found. Zero and more than one get different errors.
            int plcCount = AP.Deps.ObjectMgr.GetProjectStructure(safetyProjectHandle).GetNodes()
                                                                                     .Where(topNode => typeof(IDeviceObject).IsAssignableFrom(topNode.ObjectType))
                                                                                     .Count();
            if (plcCount == 0)
            {
                throw new ImportSafetyException(Strings.ImportSafetyProjectCommand_NoPlcToImportErrorMessage);
            }

            if (plcCount > 1)
            {
                throw new ImportSafetyException(Strings.ImportSafetyProjectCommand_ManyPlcToImportErrorMessage);
            }
        }

        [Obsolete("MULTI-TARGET.")]
        private static bool ImportProject(int projectHandle, FileInfo safetyProjectFile)
        {
            CpuDataBase cpuData = GetCpuData(projectHandle);

            int safetyProjectHandle = AP.Projects.OpenProject(safetyProjectFile.FullName, Array.Empty<Guid>()).Handle;
            ImportSafetyProjectCommand.ValidateSafetyProject(safetyProjectHandle);
            ProjectResume safetyProjectResume = ProjectResume.Create(safetyProjectHandle);

            if (safetyProjectResume.LogicalDevices.Any() || safetyProjectResume.LogicalExchangeDevices.Any())
            {
                // Basic checkings.
                CheckSafetyProjectToImport(projectHandle, cpuData.Rack, safetyProjectResume);

                // Device descriptions are extracted before any device is copied into the main
                // project.
                InstallDevicesDescriptions(safetyProjectResume);

                ImportSafetyProjectCommand.InstallExchangeGvls(projectHandle, safetyProjectResume);

                // Profibus modules are placed first and safety CPUs second, inside InstallDevices.
                ImportSafetyProjectCommand.InstallDevices(cpuData, safetyProjectResume);
                return true;
            }

            return false;
        }

        private static void InstallDevices(CpuDataBase cpuData, ProjectResume safetyProjectResume)
        {
            IMetaObject mainMetaObject = cpuData.MetaObject;
            int projectHandle = mainMetaObject.ProjectHandle;
            IProjectStructure mainStru = AP.Deps.ObjectMgr.GetProjectStructure(projectHandle);

            // InstallSafetyCpus later looks up the copied physical devices in the main project
            // structure by their guids, so this copy has to come first.
            ImportSafetyProjectCommand.InstallProfibusDevices(cpuData, mainStru, safetyProjectResume);

            ImportSafetyProjectCommand.InstallSafetyCpus(cpuData, mainStru, safetyProjectResume);
        }

        /// <summary>
        /// For each Profibus slave in the safety project, takes or creates the module at the same
        /// rack slot of the main rack. It then copies the slave's slots that hold mapped submodules
        /// under that module.
        /// </summary>
        private static void InstallProfibusDevices(CpuDataBase cpuData, IProjectStructure projectStru, ProjectResume safetyProjectResume)
        {
            RackDataBase mainRackData = cpuData.Rack;
            // The rack's device list is indexed by slot number. Empty slots hold Guid.Empty.
            Guid[] rackDevices = mainRackData.GetDeviceList();

            foreach (KeyValuePair<ModuleInfo, List<ProjectResume.MappingDeviceInfo>> physicalDeviceAndLogicalDevices in safetyProjectResume.ProfibusDpSlaves)
            {
                ModuleInfo moduleInfoToImport = physicalDeviceAndLogicalDevices.Key;
                List<ProjectResume.MappingDeviceInfo> logicalDevicesMapped = physicalDeviceAndLogicalDevices.Value;

                // CheckFreeSlots has already reported an error for any slot outside this array, so
                // the index is in range once the checks pass.
                Guid addedDeviceGuid = rackDevices[moduleInfoToImport.RackSlot];

                if (addedDeviceGuid == Guid.Empty)
                {
                    // An empty slot gets a new NX5001 module. CreateModule returns the guid the
                    // device actually received, not the fresh guid passed in.
                    addedDeviceGuid = CreateModule(cpuData, Guid.NewGuid(), moduleInfoToImport.RackSlot, 32, NX5001.DeviceIdentificationId);
                }

                ObjectsImportedManager.Instance.AddModule(addedDeviceGuid);

                // For Profibus entries the PhysicalDeviceGuid holds the slot object's guid, so
                // these are the slot objects to copy.
                Guid[] logicalDeviceToCopyGuids = logicalDevicesMapped.Select(info => info.PhysicalDeviceGuid).ToArray();
                ObjectsImportedManager.Instance.AddObjects(logicalDeviceToCopyGuids);

                safetyProjectResume.CopyTo(projectStru.FindNode(addedDeviceGuid, true), logicalDeviceToCopyGuids);
            }
        }

        /// <summary>
        /// Creates one safety CPU per distinct CPU ModuleInfo. It groups every logical and
        /// logical-exchange mapping by the rack slot of its CPU, replaces the content of that CPU's
        /// logical I/O node with the copied logical devices, and points each physical device at its
        /// logical device by name.
        /// </summary>
        private static void InstallSafetyCpus(CpuDataBase cpuData, IProjectStructure projectStru, ProjectResume safetyProjectResume)
        {
            // Maps each rack slot to the logical I/O guid created under that slot's new CPU.
            // ToDictionary throws if two safety CPUs share a rack slot.
            Dictionary<int, Guid> safetyCpuIOs = ImportSafetyProjectCommand.CreateSafetyCpus(cpuData, safetyProjectResume.SafetyCpus);
            var logicalDevicesAndLogicalExchangeDevices = safetyProjectResume.LogicalDevices.Union(safetyProjectResume.LogicalExchangeDevices);
            var logicalDevicesMapped = logicalDevicesAndLogicalExchangeDevices.SelectMany(logicalDevicePair => logicalDevicePair.Value,
                                                                                          (logicalDevicePair, mappingDevice) => new { logicalDevicePair, mappingDevice });
            // Example: mappings under CPUs in slots 2 and 2 and 5 give two groups, slot 2 with
            // both mappings and slot 5 with one.
            var logicalDevicesMappedByRackSlot = logicalDevicesMapped.GroupBy(a => a.logicalDevicePair.Key.RackSlot,
                                                                              a => a.mappingDevice)
                                                                     .Select(g => new { RackSlot = g.Key, MappingDeviceInfos = g });

            foreach (var logicalDevicesMappedByRackSlotGroup in logicalDevicesMappedByRackSlot)
            {
                // First copy all logical devices to the project
                Guid safetyCpuGuid = safetyCpuIOs[logicalDevicesMappedByRackSlotGroup.RackSlot];
                IPSNode parentIoNode = projectStru.FindNode(safetyCpuGuid, true);
                // Existing children of the logical I/O node are removed before pasting, so a
                // repeated import does not keep old logical devices.
                projectStru.RemoveNodes(parentIoNode.GetNodes());
                Guid[] logicalDevicesToCopy = logicalDevicesMappedByRackSlotGroup.MappingDeviceInfos.Select(l => l.LogicalDeviceGuid).ToArray();
                safetyProjectResume.CopyTo(parentIoNode, logicalDevicesToCopy);

                // Now map to physical devices
                foreach (ProjectResume.MappingDeviceInfo logicalDeviceMapping in logicalDevicesMappedByRackSlotGroup.MappingDeviceInfos)
                {
                    // Get physical device and set the mapping.
                    IObject physicalDevice = projectStru.FindNode(logicalDeviceMapping.PhysicalDeviceGuid, true).GetObject(true);
                    // The logical device is looked up again in the main project after the paste.
                    // Its name there is the value written into the mapping.
                    string logicalDeviceName = projectStru.FindNode(logicalDeviceMapping.LogicalDeviceGuid, true).GetName(false);

                    ((ILogicalDevice)physicalDevice).MappedDevices[0].MappedDevice = logicalDeviceName;
                    physicalDevice.MetaObject.Save();

                    var logicalDeviceTarget = (IDeviceObject)projectStru.FindNode(logicalDeviceMapping.LogicalDeviceGuid, true).GetObject(true);

                    // Special WHSB case! Set the 'Always Mapping' enabled
                    if (logicalDeviceTarget.DeviceIdentification.Type == SoftMotionAxisWhsbDeviceType)
                    {
                        var plcWPhysicalConnector = (IConnector12)logicalDeviceTarget.Connectors.GetConnector(SoftMotionAxisWhsbDeviceType, null);
                        plcWPhysicalConnector.AlwaysMapping = true;
                        plcWPhysicalConnector.AlwaysMappingMode = AlwaysMappingMode.AlwaysInBusCycle;
                        logicalDeviceTarget.MetaObject.Save();
                    }
                    else
                    {
                        // to update modified date 
                        logicalDeviceTarget.MetaObject.Save(save: false);
                    }
                }
            }
        }

        /// <summary>
        /// Copies every logical exchange GVL into the first application node found at level 2 of
        /// the main project structure. It recreates under that application the folder path the GVL
        /// had in the safety project. Without such an application node nothing is copied.
        /// </summary>
        private static void InstallExchangeGvls(int projectHandle, ProjectResume safetyProjectResume)
        {
            IProjectStructure mainStru = AP.Deps.ObjectMgr.GetProjectStructure(projectHandle);

            var applicationStubs = AP.Deps.ObjectMgr.GetAllObjectsAsStub<IApplicationObject>(projectHandle)
                                                    .Select(stub => new { stub, appNode = mainStru.FindNode(stub.ObjectGuid, true) })
                                                    .Where(a => a.appNode != null && a.appNode.GetLevel() == 2)
                                                    .Select(a => a.appNode);
            IPSNode applicationPsNode = applicationStubs.FirstOrDefault();
            if (applicationPsNode != null)
            {
                IEnumerable<Guid> exchangeGvlGuids = safetyProjectResume.LogicalExchangeGvl.Select(exchangeGvl => exchangeGvl.ObjectGuid);

                // Copy the safety GVLs to temporal list since the safety folders must be the same with n/o names.
                List<Guid> localExchangeGvls = exchangeGvlGuids.ToList();
                // The GVL guids are recorded as imported before they are copied.
                ObjectsImportedManager.Instance.AddObjects(localExchangeGvls);

                foreach (Guid exchangeGvlGuid in localExchangeGvls)
                {
                    IPSNode safetyGvlNode = safetyProjectResume.ProjectStructure.FindNode(exchangeGvlGuid, true);
                    // GetFolders yields the folder chain above the GVL in the safety project, and
                    // CreateFolders walks or creates the same chain under the application and
                    // returns the innermost folder.
                    IPSNode parentNodeToPasteOn = FolderHelp.CreateFolders(applicationPsNode, FolderHelp.GetFolders(safetyGvlNode).GetEnumerator());
                    safetyProjectResume.CopyTo(parentNodeToPasteOn, exchangeGvlGuid);
                }
            }
        }

        /// <summary>
        /// Runs CreateSafetyCpu for each CPU ModuleInfo and keys the returned logical I/O guid by
        /// rack slot. Rack number is not part of the key.
        /// </summary>
        private static Dictionary<int, Guid> CreateSafetyCpus(CpuDataBase cpuData, IEnumerable<ModuleInfo> safetyCpusModulesInfos)
        {
            var safetyCpuIOsByRackSlotNumber = from safetyCpuModuleInfo in safetyCpusModulesInfos
                                               select new
                                               {
                                                   safetyCpuModuleInfo,
                                                   logicalIoGuid = ImportSafetyProjectCommand.CreateSafetyCpu(cpuData, safetyCpuModuleInfo)
                                               }
                                               into a
                                               select new
                                               {
                                                   a.safetyCpuModuleInfo.RackSlot,
                                                   a.logicalIoGuid
                                               };
            return safetyCpuIOsByRackSlotNumber.ToDictionary(l => l.RackSlot, l => l.logicalIoGuid);
        }

        /// <summary>
        /// Adds an NX3810 module at the CPU's rack slot and registers it as an imported object and
        /// module. It then adds a logical I/O object under it that reuses the guid of the safety
        /// project's logical I/O object, so later lookups by that guid find the new one.
        /// </summary>
        private static Guid CreateSafetyCpu(CpuDataBase cpuData, ModuleInfo safetyCpuModuleInfo)
        {
            Guid safetyCpuGuid = ImportSafetyProjectCommand.CreateModule(cpuData, safetyCpuModuleInfo.ObjectGuid, safetyCpuModuleInfo.RackSlot, 40065,
                                                                         Evsatro.Devices.ShapeControllers.Modules.NX3810.DeviceIdentificationId);
            ObjectsImportedManager.Instance.AddObject(safetyCpuGuid);
            ObjectsImportedManager.Instance.AddModule(safetyCpuGuid);
            Guid logicalIoGuid = ImportSafetyProjectCommand.AttachLogicalIoModule(cpuData.MetaObject.ProjectHandle, safetyCpuModuleInfo.ProjectHandle, safetyCpuGuid, safetyCpuModuleInfo.ObjectGuid);

            return logicalIoGuid;
        }

        /// <summary>
        /// Adds a device of the given type and id under the CPU's device, then places it into the
        /// rack at rackSlot with its own rack size. It updates its EtherCAT address and instance
        /// id, and re-enables it if it came in disabled.
        /// </summary>
        private static Guid CreateModule(CpuDataBase cpuData, Guid moduleGuid, int rackSlot, int type, string id)
        {
            int rackProjectHandle = cpuData.MetaObject.ProjectHandle;
            // The CPU's object guid is used as the parent for AddNewDeviceToProject.
            Guid rackGAuid = cpuData.MetaObject.ObjectGuid;

            IMetaObject metaObject = AP.Deps.ObjectMgr.GetTargetDeviceStub(rackProjectHandle).ToMetaObject();
            // Any open editor views on the project's target device are closed before the device
            // tree is changed.
            var metaObjectEditors = AP.Deps.Engine.EditorManager.GetEditors(metaObject).OfType<IView>();
            foreach (IView editorView in metaObjectEditors)
            {
                AP.Deps.Engine.Frame.CloseView(editorView);
            }

            // The moduleGuid parameter is overwritten here, so the value a caller passes in never
            // decides the new device's guid.
            moduleGuid = AP.Deps.AddNewDeviceToProject.Execute((rackProjectHandle, rackGAuid),
                                                               null, type, id).ObjectGuid;

            // The module is looked up by the guid that the added device got.
            var moduleDevice = (ModuleDataBase)Evsatro.Devices.DeviceData.Configuration.FindDevice(moduleGuid, rackProjectHandle);

            // The rack is found again through the configuration by its unique id, and that
            // instance is the one that receives the module.
            var rackDevice = (RackDataBase)Evsatro.Devices.DeviceData.Configuration.FindDevice(cpuData.Rack.UniqueId, rackProjectHandle);
            rackDevice.AddDevice(moduleDevice, rackSlot, moduleDevice.RackSize);
            moduleDevice.UpdateEthercatAddressAndSave();
            moduleDevice.UpdateInstanceIdAndSave();

            if (moduleDevice.DeviceObject.Disable)
            {
                // A modifiable copy is taken before the Disable flag is cleared and saved.
                moduleDevice.GetModifyableCopy();
                moduleDevice.DeviceObject.Disable = false;
                moduleDevice.Save();
            }

            return moduleGuid;
        }

        /// <summary>
        /// Finds the first application below the new CPU in the main project and the first logical
        /// object below the CPU in the safety project. It adds a new logical I/O object under that
        /// application with the safety object's guid and returns that guid. It throws
        /// InvalidOperationException if either one is missing.
        /// </summary>
        private static Guid AttachLogicalIoModule(int projectHandle, int safetyProjectHandle, Guid safetyCpuGuid, Guid safetyProjectCpuGuid)
        {
            IMetaObjectStub safetyCpuApp = ObjectHelper.GetDescendants(projectHandle, safetyCpuGuid, false)
                                                       .GetAllObjectsAsStub<IApplicationObject>()
                                                       .FirstOrDefault();
            IMetaObjectStub safetyProjectLogicalIo = ObjectHelper.GetDescendants(safetyProjectHandle, safetyProjectCpuGuid, false)
                                                                 .GetAllObjectsAsStub<ILogicalObject>()
                                                                 .FirstOrDefault();
            if (safetyCpuApp != null && safetyProjectLogicalIo != null)
            {
                return ImportSafetyProjectCommand.LogicalIOObjectFactory.AddObject(safetyCpuApp, safetyProjectLogicalIo.ObjectGuid);
            }

            throw new InvalidOperationException("The 'Logical I/O' object not found.");
        }

        /// <summary>
        /// Does nothing without the safety auxiliary file. Otherwise it writes that entry to a
        /// temporary zip and extracts each "Devices" item whose unescaped file name is in
        /// DevicesIdsToInstall into the device repository.
        /// </summary>
        private static void InstallDevicesDescriptions(ProjectResume safetyProjectResume)
        {
            int safetyProjectHandle = safetyProjectResume.ProjectStructure.ProjectHandle;
            if (AP.Deps.ObjectMgr.ExistsAuxiliaryFileEntry(safetyProjectHandle, ImportSafetyProjectCommand.SafetyRelatedAuxFilename))
            {
                // The zip name borrows the base name of a fresh temporary file so that it is
                // unique in the temp folder. Path.GetTempFileName also creates that empty file.
                string archiveItemFilename = string.Format(CultureInfo.InvariantCulture, "SafetyInfos_{0}.zip",
                                                           Path.GetFileNameWithoutExtension(Path.GetTempFileName()));
                string archiveTempFile = Path.Combine(Path.GetTempPath(), archiveItemFilename);

                // Extract the original auxiliary file.
                using (FileStream safetyRelatedAuxFilename = File.OpenWrite(archiveTempFile))
                {
                    // The file stream is closed before ZipFile opens the same path.
                    AP.Deps.ObjectMgr.GetAuxiliaryFileEntry(safetyProjectHandle, ImportSafetyProjectCommand.SafetyRelatedAuxFilename, safetyRelatedAuxFilename);
                }

                ZipFile projectArchive = new ZipFile(archiveTempFile);
                IProjectArchiveCategory deviceRepositoryProjectArchive = AP.Types.CreateInstance<IProjectArchiveCategory>(_deviceRepositoryArchiveGuid);

                // Extract the devices needed to be installed.
                foreach (ZipEntry projectArchiveItem in projectArchive.Cast<ZipEntry>())
                {
                    string projectArchiveItemDirName = Path.GetDirectoryName(projectArchiveItem.Name);
                    // Only items whose directory is exactly "Devices", in any letter case, are
                    // considered.
                    if (StringComparer.OrdinalIgnoreCase.Equals(projectArchiveItemDirName, "Devices"))
                    {
                        string projectArchiveItemFileName = Path.GetFileName(projectArchiveItem.Name);
                        // Archive item names are URI-escaped, so they are unescaped before being
                        // compared with the names built by GetArchiveItemNameFromDevice.
                        string projectArchiveItemId = Uri.UnescapeDataString(projectArchiveItemFileName);
                        if (safetyProjectResume.DevicesIdsToInstall.Contains(projectArchiveItemId))
                        {
                            using (Stream archiveItemStream = projectArchive.GetInputStream(projectArchiveItem))
                            {
                                deviceRepositoryProjectArchive.ExtractArchiveItem(null, projectArchiveItem.Name, archiveItemStream, null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the project's CPU device to its CpuDataBase and requires a rack. A missing CPU
        /// device, a non-CPU data object or a missing rack each throw ImportSafetyException.
        /// </summary>
        private static CpuDataBase GetCpuData(int projectHandle)
        {
            IDeviceObject cpuDevice = Evsatro.Devices.ElreViaDeviceHelper.GetCpuDevice(projectHandle);

            if (cpuDevice == null)
            {
                throw new ImportSafetyException(Strings.ImportSafetyProjectCommand_ThereIsNoCpuDeviceException);
            }

            var cpuData = Evsatro.Devices.DeviceData.Configuration.FindDevice(cpuDevice.MetaObject) as CpuDataBase;

            if (cpuData == null)
            {
                throw new ImportSafetyException(Strings.ImportSafetyProjectCommand_ThereIsNoCpuDeviceException);
            }

            if (cpuData.Rack == null)
            {
                throw new ImportSafetyException(Strings.ImportSafetyProjectCommand_ThereIsNoMainRackException);
            }

            return cpuData;
        }

        /// <summary>
        /// Checks that all objects to import can be imported in the main project.
        /// Devices to import must have name availables.
        /// All modules to import the slot + size must be lower that the rack.
        /// The corresponding fieldbus master needs to be available.
        /// </summary>
        /// <param name="projectHandle">The main project handle.</param>
        /// <param name="mainRackData">The main CPU rack data.</param>
        /// <param name="safetyProjectResume">The safety project resume.</param>
        [Obsolete("MULTI-TARGET.")]
        private static void CheckSafetyProjectToImport(int projectHandle, RackDataBase mainRackData, ProjectResume safetyProjectResume)
        {
            // All three checks only add messages. None of them throws, so every problem is
            // reported together.
            ImportSafetyProjectCommand.CheckDevicesToImportByName(projectHandle, safetyProjectResume);
            ImportSafetyProjectCommand.CheckFreeSlots(projectHandle, mainRackData, safetyProjectResume);
            ImportSafetyProjectCommand.CheckModulesConflict(projectHandle, safetyProjectResume);

            if (CompilationMessageStore.HasError)
            {
                throw new ImportSafetyException(Strings.ImportSafetyProjectCommand_ImportingErrorException);
            }
        }

        [Obsolete("MULTI-TARGET.")]
        private static void CheckFreeSlots(int projectHandle, RackDataBase mainRackData, ProjectResume safetyProjectResume)
        {
            Guid[] rackDevices = mainRackData.GetDeviceList();

            foreach (ModuleInfo moduleInfo in safetyProjectResume.ModulesToImport)
            {
                if (moduleInfo.RackNum != 0)
                {
                    CompilationMessageStore.AddMessage(projectHandle, Guid.Empty, Severity.Error, Strings.ImportSafetyProjectCommand_ModuleOutOfMainRackErrorMessage, moduleInfo.Name);
                }

                // A slot beyond the rack gives Guid.Empty here, and the loop below then reports it
                // as out of rack size.
                Guid deviceInSelectedSlot = moduleInfo.RackSlot < rackDevices.Length ? rackDevices[moduleInfo.RackSlot] : Guid.Empty;

                // It's already installed device.
                if (deviceInSelectedSlot != Guid.Empty && Evsatro.Devices.DeviceData.Configuration.FindDevice(deviceInSelectedSlot, projectHandle) is ModuleDataBase moduleDataBase)
                {
                    bool sameSlot = moduleDataBase.RackSlot == moduleInfo.RackSlot;
                    bool sameId = moduleDataBase.DeviceObject.DeviceIdentification.Id == moduleInfo.DeviceIdentification.Id;

                    bool sameDevice = sameSlot && sameId;
                    if (sameDevice)
                    {
                        // Slot ok, it's already installed the device.
                        continue;
                    }
                }

                int firstSlot = moduleInfo.RackSlot;
                // Example: a module at slot 3 with size 2 covers slots 3 and 4. With a rack of
                // four slots (0 to 3), slot 4 gives the out-of-size error.
                int lastSlot = firstSlot + moduleInfo.RackSize - 1;
                for (int slot = firstSlot; slot <= lastSlot; slot++)
                {
                    string messageError = null;

                    if (slot >= rackDevices.Length)
                    {
                        messageError = Strings.ImportSafetyProjectCommand_ModuleOutOfRackSizeErrorMessage;
                    }
                    else
                    {
                        Guid deviceGuid = rackDevices[slot];
                        ModuleDataBase deviceDataBase = (ModuleDataBase)Evsatro.Devices.DeviceData.Configuration.FindDevice(deviceGuid, projectHandle);
                        if (deviceDataBase != null)
                        {
                            // It's already installed device.
                            bool sameSlot = deviceDataBase.RackSlot == moduleInfo.RackSlot;
                            // A device that spans this slot from an earlier start slot counts as a
                            // different device, because its RackSlot differs.
                            bool sameId = deviceDataBase.DeviceObject.DeviceIdentification.Id == moduleInfo.DeviceIdentification.Id;
                            bool sameDevice = sameSlot && sameId;

                            // Slot ok, it's already installed the device.
                            if (!sameDevice)
                            {
                                messageError = Strings.ImportSafetyProjectCommand_SlotInUseErrorMessage;
                            }
                        }
                    }

                    if (messageError != null)
                    {
                        CompilationMessageStore.AddMessage(projectHandle, Guid.Empty, Severity.Error, messageError, moduleInfo.Name, slot);
                        // Only the first bad slot of a module is reported.
                        break;
                    }
                }
            }
        }

        [Obsolete("MULTI-TARGET.")]
        private static void CheckModulesConflict(int projectHandle, ProjectResume safetyProjectResume)
        {
            Dictionary<int, ModuleInfo> slotToInstall = new Dictionary<int, ModuleInfo>();

            // Add all modules in the safety project
            foreach (ModuleInfo module in safetyProjectResume.ModulesToImport)
            {
                int firstSlot = module.RackSlot;
                int lastSlot = firstSlot + module.RackSize - 1;
                bool foundConflict = false;
                // Example: A at slot 2 with size 2 claims slots 2 and 3. B at slot 3 with size 1
                // then gets one error naming slot 3 and A. The slots B does not share are still
                // claimed by B.
                for (int slot = firstSlot; slot <= lastSlot; slot++)
                {
                    if (slotToInstall.ContainsKey(slot))
                    {
                        if (!foundConflict)
                        {
                            CompilationMessageStore.AddMessage(
                                projectHandle,
                                Guid.Empty,
                                Severity.Error,
                                Strings.ImportSafetyProjectCommand_ModulesToImportSameSlotErrorMessage,
                                module.Name,
                                slot,
                                slotToInstall[slot].Name);
                            foundConflict = true;
                        }
                    }
                    else
                    {
                        slotToInstall[slot] = module;
                    }
                }
            }
        }

        /// <summary>
        /// Reports every logical device, Profibus slot descendant and exchange GVL whose name
        /// already belongs to a different object in the same namespace of the main project. The
        /// error is attached to the existing object.
        /// </summary>
        private static void CheckDevicesToImportByName(int projectHandle, ProjectResume safetyProjectResume)
        {
            IEnumerable<IMetaObjectStub> allDevices = safetyProjectResume.LogicalDevices.GetLogicalDevicesFlatten();
            IEnumerable<IMetaObjectStub> allProfibusDevices = safetyProjectResume.ProfibusDpSlaves.GetPhysicalDevicesFlatten();
            IEnumerable<IMetaObjectStub> allProfibusDevicesChildren = allProfibusDevices.GetDescendants(true);
            // Stubs are deduplicated by case-insensitive name, so each name is looked up once.
            IEnumerable<IMetaObjectStub> allObjectsToCheck = allDevices.Union(allProfibusDevicesChildren)
                                                                       .Union(safetyProjectResume.LogicalExchangeGvl)
                                                                       .Distinct(new ImportSafetyProjectCommand.CompareStubByName());

            foreach (IMetaObjectStub newDevice in allObjectsToCheck)
            {
                Guid[] existingObjects = AP.Deps.ObjectMgr.GetAllObjects(projectHandle, newDevice.Name);
                foreach (Guid existingObject in existingObjects)
                {
                    // An object with the same guid is the object itself, for example from an
                    // earlier import, and is not a conflict.
                    if (newDevice.ObjectGuid != existingObject)
                    {
                        // It's not the same object.
                        IMetaObjectStub existingObjectStub = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, existingObject);
                        if (newDevice.Namespace == existingObjectStub.Namespace)
                        {
                            CompilationMessageStore.AddMessage(projectHandle, existingObject, Severity.Error, Strings.ImportSafetyProjectCommand_SameNameErrorMessage, newDevice.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds one object factory created once, when the class is first used, from FactoryGuid.
        /// Every logical I/O object is created through it.
        /// </summary>
        private static class LogicalIOObjectFactory
        {
            private static readonly Guid FactoryGuid = new Guid("006c004a-6473-4aa7-bee4-1a7c84cef829");

            private static readonly IObjectFactory Instance = ComponentManager.Singleton.CreateInstance<IObjectFactory>(FactoryGuid);

            public static Guid AddObject(IMetaObjectStub parent, Guid objectGuid)
            {
                IObject logicalIOObject = Instance.Create();
                // The object is added under the parent stub with the caller's guid, using the
                // factory name as its name. The -1 is passed as given.
                AP.Deps.ObjectMgr.AddObject(parent.ProjectHandle, parent.ObjectGuid, objectGuid, logicalIOObject, Instance.Name, -1);
                return objectGuid;
            }
        }

        /// <summary>
        /// Rack placement and identity of a device in the safety project, built only through
        /// CreateFrom.
        /// </summary>
        private class ModuleInfo
        {
            private ModuleInfo()
            {
            }

            public IDeviceIdentification DeviceIdentification { get; private set; }

            public int ProjectHandle { get; private set; }

            public Guid ObjectGuid { get; private set; }

            public string Name { get; private set; }

            public int RackNum { get; private set; }

            public int RackSlot { get; private set; }

            public int RackSize { get; private set; }

            /// <summary>
            /// Reads the packed rack/slot host parameter of the device's "Nexto.WHSB" child
            /// connector. The rack size comes from the registered module definition for the
            /// device's id.
            /// </summary>
            public static ModuleInfo CreateFrom(IMetaObjectStub deviceStub)
            {
                IDeviceObject deviceObject = deviceStub.ToObject<IDeviceObject>();

                IConnector deviceConnector = deviceObject.Connectors.GetConnector("Nexto.WHSB", ConnectorRole.Child);
                const uint rackNumSlotNumberParameterId = 0x40110000;
                IParameter rackNumSlotNumberParameter = deviceConnector.HostParameterSet.GetParameter(rackNumSlotNumberParameterId);
                int rackNumSlotNumberValue = int.Parse(rackNumSlotNumberParameter.Value, CultureInfo.InvariantCulture);

                // The value packs the rack number times 256 plus the slot. Example: 513 gives rack
                // 2, slot 1.
                int rackNum = rackNumSlotNumberValue / 256;
                int slotNum = rackNumSlotNumberValue % 256;
                ModuleBase moduleData = (ModuleBase)Evsatro.Devices.DeviceBuilder.FindDeviceById(deviceObject.DeviceIdentification.Id);

                var moduleInfo = new ModuleInfo
                {
                    DeviceIdentification = deviceObject.DeviceIdentification,
                    ProjectHandle = deviceStub.ProjectHandle,
                    ObjectGuid = deviceStub.ObjectGuid,
                    Name = deviceStub.Name,
                    RackNum = rackNum,
                    RackSlot = slotNum,
                    RackSize = (int)moduleData.Slots
                };
                return moduleInfo;
            }
        }

        /// <summary>
        /// Equality by case-insensitive name. Null on either side is never equal.
        /// </summary>
        private class CompareStubByName : IEqualityComparer<IMetaObjectStub>
        {
            public bool Equals(IMetaObjectStub x, IMetaObjectStub y)
            {
                if (x == null || y == null)
                {
                    return false;
                }

                return StringComparer.OrdinalIgnoreCase.Equals(x.Name, y.Name);
            }

            public int GetHashCode(IMetaObjectStub obj)
            {
                return obj.Name.GetHashCode();
            }
        }

        /// <summary>
        /// Key comparer for MapppingDeviceDictionary. Modules at the same rack number and slot are
        /// the same key, whatever their guid.
        /// </summary>
        private class CompareModuleInfoBySlot : IEqualityComparer<ModuleInfo>
        {
            public bool Equals(ModuleInfo x, ModuleInfo y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (x == null || y == null)
                {
                    return false;
                }

                bool rackNumEquals = x.RackNum.Equals(y.RackNum);
                bool rackSlotEquals = x.RackSlot.Equals(y.RackSlot);
                return rackNumEquals && rackSlotEquals;
            }

            public int GetHashCode(ModuleInfo obj)
            {
                int rackNumHash = obj.RackNum.GetHashCode();
                int slotNumHash = obj.RackSlot.GetHashCode();
                // Example: rack 0, slot 5 hashes to 0 ^ 5 = 5.
                return rackNumHash ^ slotNumHash;
            }
        }

        /// <summary>
        /// Equality by object guid, used to drop duplicate safety CPUs in GetSafetyCpus.
        /// </summary>
        private class CompareModuleInfoById : IEqualityComparer<ModuleInfo>
        {
            public bool Equals(ModuleInfo x, ModuleInfo y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (x == null || y == null)
                {
                    return false;
                }

                return x.ObjectGuid.Equals(y.ObjectGuid);
            }

            public int GetHashCode(ModuleInfo obj)
            {
                return obj.ObjectGuid.GetHashCode();
            }
        }

        /// <summary>
        /// Summary of what to import from an opened safety project. It maps each safety CPU and
        /// each Profibus slave, keyed by rack slot, to its device mappings, lists the exchange
        /// GVLs, and keeps the safety project structure used as the source for CopyTo.
        /// </summary>
        private class ProjectResume
        {
            public MapppingDeviceDictionary LogicalDevices { get; private set; } = new MapppingDeviceDictionary();

            public MapppingDeviceDictionary LogicalExchangeDevices { get; private set; } = new MapppingDeviceDictionary();

            public MapppingDeviceDictionary ProfibusDpSlaves { get; private set; } = new MapppingDeviceDictionary();

            public List<IMetaObjectStub> LogicalExchangeGvl { get; private set; } = new List<IMetaObjectStub>();

            private ProjectResume()
            {
                // The three collections run their getters only on first enumeration. Create must
                // finish filling the dictionaries before anything enumerates them.
                this.SafetyCpus = new Collection<ModuleInfo>(this.GetSafetyCpus);
                this.ModulesToImport = new Collection<ModuleInfo>(this.GetModulesToImport);
                this.DevicesIdsToInstall = new Collection<string>(this.GetDevicesIdsToInstall);
            }

            public Collection<ModuleInfo> SafetyCpus { get; private set; }

            public Collection<ModuleInfo> ModulesToImport { get; private set; }

            public Collection<string> DevicesIdsToInstall { get; private set; }

            public IProjectStructure ProjectStructure { get; private set; }

            /// <summary>
            /// Walks every NX5001 device, its child device objects and their child device objects.
            /// Each submodule mapped to a device is recorded under the safety CPU above that
            /// device. Each slot with at least one mapped submodule is recorded under the slave,
            /// with Guid.Empty as its logical guid. Mapped logical GVLs are then recorded the same
            /// way and also listed as exchange GVLs.
            /// </summary>
            public static ProjectResume Create(int projectHandle)
            {
                ProjectResume projectResume = new ProjectResume();
                foreach (IMetaObjectStub profibusDpSlave in AP.Deps.ObjectMgr.GetAllDevicesAsStub(projectHandle, NX5001.DeviceIdentificationId))
                {
                    foreach (IMetaObjectStub slot in AP.Deps.ObjectMgr.GetAllObjectsAsStub<IDeviceObject>(projectHandle, profibusDpSlave.SubObjectGuids))
                    {
                        bool foundAnyLogicalDeviceMapped = false;
                        foreach (IMetaObjectStub submodule in AP.Deps.ObjectMgr.GetAllObjectsAsStub<IDeviceObject>(projectHandle, slot.SubObjectGuids))
                        {
                            MappingDeviceInfo logicalDeviceMapping = GetMappingDeviceInfo(submodule);
                            if (logicalDeviceMapping != null)
                            {
                                // has logical device mapping and is linked to CPU.
                                IMetaObjectStub safetyCpuModuleStub = GetSafetyCpuParent(projectHandle, logicalDeviceMapping.LogicalDeviceGuid);
                                ModuleInfo safetyCpuModuleInfo = ModuleInfo.CreateFrom(safetyCpuModuleStub);
                                projectResume.LogicalDevices.Add(safetyCpuModuleInfo, logicalDeviceMapping);

                                foundAnyLogicalDeviceMapped = true;
                            }
                        }

                        if (foundAnyLogicalDeviceMapped)
                        {
                            ModuleInfo theProfibusSlaveInfo = ModuleInfo.CreateFrom(profibusDpSlave);
                            projectResume.ProfibusDpSlaves.Add(theProfibusSlaveInfo,
                                                               new MappingDeviceInfo(projectHandle, slot.ObjectGuid, Guid.Empty));
                        }
                    }
                }

                foreach (IMetaObjectStub logicalExchangeGvlStub in AP.Deps.ObjectMgr.GetAllObjectsAsStub<ILogicalGVLObject>(projectHandle))
                {
                    MappingDeviceInfo logicalDeviceMapping = GetMappingDeviceInfo(logicalExchangeGvlStub);
                    if (logicalDeviceMapping != null)
                    {
                        // has logical device mapping and is linked to CPU.
                        IMetaObjectStub safetyCpuModuleStub = GetSafetyCpuParent(projectHandle, logicalDeviceMapping.LogicalDeviceGuid);
                        ModuleInfo safetyCpuModuleInfo = ModuleInfo.CreateFrom(safetyCpuModuleStub);
                        projectResume.LogicalExchangeDevices.Add(safetyCpuModuleInfo, logicalDeviceMapping);
                        projectResume.LogicalExchangeGvl.Add(logicalExchangeGvlStub);
                    }
                }

                // Stored last. CopyTo and InstallDevicesDescriptions read the source nodes and the
                // project handle from it.
                projectResume.ProjectStructure = AP.Deps.ObjectMgr.GetProjectStructure(projectHandle);

                return projectResume;
            }

            /// <summary>
            /// Serializes the given nodes of the safety project into memory and pastes them under
            /// parentNode, which may belong to another project. Guids without a node are skipped.
            /// </summary>
            public void CopyTo(IPSNode parentNode, params Guid[] sourceNodesGuids)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    var sourceNodes = from nodeGuid in sourceNodesGuids
                                      select new { nodeGuid, node = this.ProjectStructure.FindNode(nodeGuid, true) }
                                      into a
                                      where a.node != null
                                      select a.node;

                    IPSNode[] sourceNodesAsIpsNodeArray = sourceNodes.ToArray();

                    this.ProjectStructure.CopyToStream(sourceNodesAsIpsNodeArray, stream, true);
                    // Rewinds the stream, because writing left its position at the end and the
                    // paste reads from the current position.
                    stream.Seek(0, SeekOrigin.Begin);

                    parentNode.PasteFromStream(stream, null, null);
                }
            }

            /// <summary>
            /// Builds the archive item name from the device info name, id, version and type, each
            /// trimmed, joined by five spaces and ending in ".zip". InstallDevicesDescriptions
            /// compares against these names.
            /// </summary>
            private static string GetArchiveItemNameFromDevice(IDeviceObject deviceObject)
            {
                IDeviceIdentification logicalDeviceIdentification = deviceObject.DeviceIdentification;
                IDeviceInfo logicalDeviceInfo = deviceObject.DeviceInfo;
                string[] itemId = new object[]
                                  {
                                      logicalDeviceInfo.Name, logicalDeviceIdentification.Id, logicalDeviceIdentification.Version, logicalDeviceIdentification.Type, ".zip"
                                  }
                                  .Select(a => a.ToString().Trim())
                                  .ToArray();

                return string.Format(CultureInfo.InvariantCulture, "{0}     {1}     {2}     {3}     {4}", itemId);
            }

            /// <summary>
            /// Climbs from the given object through its parents and returns the first NX3810
            /// ancestor. It returns null when the root is reached without one. The starting object
            /// itself is never tested.
            /// </summary>
            private static IMetaObjectStub GetSafetyCpuParent(int projectHandle, Guid deviceGuid)
            {
                IMetaObjectStub safetyCoreStub = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, deviceGuid);

                while (safetyCoreStub.ParentObjectGuid != Guid.Empty)
                {
                    safetyCoreStub = AP.Deps.ObjectMgr.GetMetaObjectStub(safetyCoreStub.ProjectHandle, safetyCoreStub.ParentObjectGuid);
                    if (safetyCoreStub.Properties.IsDevice(NX3810.DeviceIdentificationId))
                    {
                        return safetyCoreStub;
                    }
                }

                return null;
            }

            /// <summary>
            /// Returns a mapping only for a logical device that is physical and whose first
            /// mapped-device entry is mapped. The PhysicalDeviceGuid is this device, and the
            /// LogicalDeviceGuid is the first other device object carrying the mapped name.
            /// </summary>
            private static MappingDeviceInfo GetMappingDeviceInfo(IMetaObjectStub deviceStub)
            {
                if (typeof(ILogicalDevice).IsAssignableFrom(deviceStub.ObjectType))
                {
                    ILogicalDevice logicalDevice = (ILogicalDevice)deviceStub.ToMetaObject().Object;
                    IMappedDevice mappedDevice = logicalDevice.MappedDevices.Cast<IMappedDevice>().FirstOrDefault();
                    if (logicalDevice.IsPhysical && mappedDevice != null && mappedDevice.IsMapped)
                    {
                        // maybe more than one object match the name here.
                        IEnumerable<Guid> deviceObjectGuid = AP.Deps.ObjectMgr.GetAllObjects(deviceStub.ProjectHandle, mappedDevice.MappedDevice)
                                                                              .Where(objectGuid => objectGuid != deviceStub.ObjectGuid);
                        IMetaObjectStub physicalDeviceStub = AP.Deps.ObjectMgr.GetAllObjectsAsStub<IDeviceObject>(deviceStub.ProjectHandle, deviceObjectGuid).FirstOrDefault();
                        return new MappingDeviceInfo(deviceStub.ProjectHandle, deviceStub.ObjectGuid, physicalDeviceStub.ObjectGuid);
                    }
                }

                return null;
            }

            /// <summary>
            /// Gets all distinct safety CPU with the RackSlot, RackNum, RackSize, and the rest of info.
            /// There is no CPU duplicated.
            /// </summary>
            /// <returns>Returns all distinct safety CPU with the RackSlot, RackNum, RackSize, and the rest of info.</returns>
            private IEnumerable<ModuleInfo> GetSafetyCpus()
            {
                // Union uses reference equality here. The following Distinct by object guid merges
                // CPUs that appear in both dictionaries.
                IEnumerable<ModuleInfo> logicalDevicesAndLogicalGvls = this.LogicalDevices.Keys.Union(this.LogicalExchangeDevices.Keys);

                IEnumerable<ModuleInfo> allSafetyCpus = logicalDevicesAndLogicalGvls.Distinct(new CompareModuleInfoById());

                return allSafetyCpus;
            }

            /// <summary>
            /// Gets all safety CPU and all Profibus DP devices with the RackSlot, RackNum, RackSize, and the rest of info.
            /// There is no device duplicated.
            /// </summary>
            /// <returns>Returns all safety CPU and all Profibus DP devices with the RackSlot, RackNum, RackSize, and the rest of info.</returns>
            private IEnumerable<ModuleInfo> GetModulesToImport()
            {
                // Profibus slaves and safety CPUs together are the modules that the slot checks
                // validate.
                IEnumerable<ModuleInfo> modulesToImport = this.ProfibusDpSlaves.Keys.Union(this.SafetyCpus);

                return modulesToImport;
            }

            private IEnumerable<string> GetDevicesIdsToInstall()
            {
                // Logical devices of both dictionaries plus the Profibus slot objects. Their
                // descendants are included through GetDescendants(true).
                IEnumerable<IMetaObjectStub>[] devicesToImport = new[]
                                                                 {
                                                                     this.LogicalDevices.GetLogicalDevicesFlatten(),
                                                                     this.LogicalExchangeDevices.GetLogicalDevicesFlatten(),
                                                                     this.ProfibusDpSlaves.GetPhysicalDevicesFlatten()
                                                                 };

                // The logical devices, its physical devices mapped, the complete chain.
                var foundDescendants = devicesToImport.SelectMany(a => a).GetDescendants(true)
                                                      .Select(deviceStub => new { deviceStub, deviceObject = deviceStub.ToObject<IDeviceObject>() })
                                                      .Select(a => new { a, itemId = ImportSafetyProjectCommand.ProjectResume.GetArchiveItemNameFromDevice(a.deviceObject) })
                                                      .Select(a => a.itemId);

                // Each different device must be extracted from the archive safety file.
                IEnumerable<string> uniqueDevices = foundDescendants.Distinct();

                return uniqueDevices;
            }

            /// <summary>
            /// Collection to wrap the safetyCpus, modulesToImport and devicesIdsToInstalls. They are long methods that need to be called only once.
            /// </summary>
            /// <typeparam name="T">The type of the collection</typeparam>
            public class Collection<T> : IEnumerable<T>
            {
                /// <summary>
                /// Source sequence. It is evaluated at most once, on the first enumeration.
                /// </summary>
                private readonly Func<IEnumerable<T>> _yield;

                private List<T> _items;

                public Collection(Func<IEnumerable<T>> @yield)
                {
                    this._yield = @yield;
                }

                /// <summary>
                /// It's a Lazy load initializer that will be initializeg when the first is called.
                /// </summary>
                private List<T> Items
                {
                    get
                    {
                        // Caches the materialized list, so later enumerations see the same items
                        // even if the underlying dictionaries change.
                        this._items = this._items ?? this._yield().ToList();
                        return this._items;
                    }
                }

                public IEnumerator<T> GetEnumerator()
                {
                    return this.Items.GetEnumerator();
                }

                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    return this.GetEnumerator();
                }
            }

            [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable", Justification = "This class is not meant to be serialized.")]
            public class MapppingDeviceDictionary : Dictionary<ModuleInfo, List<MappingDeviceInfo>>
            {
                /// <summary>
                /// Keys compare by rack number and slot, so different ModuleInfo instances at one
                /// position share a single list.
                /// </summary>
                public MapppingDeviceDictionary()
                    : base(new CompareModuleInfoBySlot())
                {
                }

                /// <summary>
                /// Appends to the list for the module's rack position, creating the list on first
                /// use. The ModuleInfo given first stays as the key.
                /// </summary>
                public void Add(ModuleInfo moduleInfo, MappingDeviceInfo mappingDeviceInfo)
                {
                    List<MappingDeviceInfo> safetyCpuValue = null;
                    this.TryGetValue(moduleInfo, out safetyCpuValue);
                    if (safetyCpuValue == null)
                    {
                        safetyCpuValue = new List<MappingDeviceInfo>();
                        base.Add(moduleInfo, safetyCpuValue);
                    }

                    this[moduleInfo].Add(mappingDeviceInfo);
                }

                public IEnumerable<IMetaObjectStub> GetLogicalDevicesFlatten()
                {
                    // Resolves each mapping's logical guid to a stub. Profibus entries carry
                    // Guid.Empty there, so they are flattened with GetPhysicalDevicesFlatten
                    // instead.
                    var logicalDevices = this.Values.SelectMany(mappingDevicesInfos => mappingDevicesInfos,
                                                                (mappingDevicesInfos, mappingDeviceInfo) => mappingDeviceInfo.GetLogicalDeviceAsStub());
                    return logicalDevices;
                }

                public IEnumerable<IMetaObjectStub> GetPhysicalDevicesFlatten()
                {
                    var physicalDevices = this.Values.SelectMany(mappingDevicesInfos => mappingDevicesInfos,
                                                                 (mappingDevicesInfos, mappingDeviceInfo) => mappingDeviceInfo.GetPhysicalDeviceAsStub());
                    return physicalDevices;
                }
            }

            /// <summary>
            /// A pair of object guids within one project, as filled in by ProjectResume.Create. For
            /// logical mappings the physical guid is the mapped submodule or GVL. For Profibus
            /// entries it is the slot and the logical guid is Guid.Empty.
            /// </summary>
            public class MappingDeviceInfo
            {
                public MappingDeviceInfo(int projectHandle, Guid physicalDeviceGuid, Guid logicalDeviceGuid)
                {
                    this.ProjectHandle = projectHandle;
                    this.PhysicalDeviceGuid = physicalDeviceGuid;
                    this.LogicalDeviceGuid = logicalDeviceGuid;
                }

                public int ProjectHandle { get; private set; }

                public Guid PhysicalDeviceGuid { get; private set; }

                public Guid LogicalDeviceGuid { get; private set; }

                public IMetaObjectStub GetLogicalDeviceAsStub()
                {
                    return AP.Deps.ObjectMgr.GetMetaObjectStub(this.ProjectHandle, this.LogicalDeviceGuid);
                }

                public IMetaObjectStub GetPhysicalDeviceAsStub()
                {
                    return AP.Deps.ObjectMgr.GetMetaObjectStub(this.ProjectHandle, this.PhysicalDeviceGuid);
                }
            }
        }
    }
}
