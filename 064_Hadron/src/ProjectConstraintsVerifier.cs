/*
 * Adds Hadron-specific compile checks for projects whose PLC is the NextoHX target and reports
 * each broken rule as an error in the compilation message store. Before compile it sets a
 * compiling flag. For that target only, it then checks the redundancy setup, the Nexto rack limit,
 * the protection task and fast GOOSE use, and licensed features, and runs the base checks last.
 * After compile the flag is cleared; while it is set, any modification of a redundancy object
 * triggers a check that certain GVLs and POUs are registered areas. After location it verifies
 * redundant memory and event routing settings.
 */
namespace Hadron
{
    /* CA1508 disables warnings about dead code. I believe this rule is heavily
       depending on code analysis for both early and late binding assemblies, which
       ElreVia isn't providing us, so it's always complaining about dead code when it
       really isn't... */
#pragma warning disable CA1508

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using CodeBase;
    using CodeBase.CommonInterfaces;
    using CodeBase.Enuns;
    using CodeBase.Extensions;
    using CodeBase.Messages;
    using CodeBase.Objects;
    using CodeBase.Utils;
    using CodeObject;
    using Iec61850;
    using Evsatro.Devices;
    using Evsatro.Devices.Configurations.Helpers;
    using Evsatro.Devices.DeviceData;
    using Evsatro.Devices.DeviceData.DevicesBase;
    using Evsatro.Devices.DeviceData.Modules;
    using Evsatro.Devices.ShapeControllers.DevicesBase;
    using Evsatro.Utilities;

    /// <summary>
    /// Class to check constraints related to Hadron plugin.
    /// </summary>
    [TypeGuid("{5C2BB38A-4A22-4f0c-A9A2-E52644CEE6FC}")]
    [SystemInterface("Hadron.ProjectConstraintsVerifier")]
    public class ProjectConstraintsVerifier : BaseProjectConstraintsVerifier
    {
        /// <summary>
        /// An error is reported when more than this many Nexto family racks are summed across all
        /// configurations; 15 passes, 16 fails.
        /// </summary>
        private const int MaximumNumberNextoRacks = 15;
        /// <summary>
        /// These are the rack 0 slots that must both hold power supplies in Primary redundancy
        /// mode; both values are also formatted into the error text.
        /// </summary>
        private const int PrimaryPowerSupplyValidSlot = 0;
        private const int SecondaryPowerSupplyValidSlot = 1;

        /// <summary>
        /// True from the start of OnBeforeCompile until OnAfterCompile; VerifyRegisteredAreas runs
        /// its check only while it is set.
        /// </summary>
        private bool _isCompiling;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectConstraintsVerifier"/> class.
        /// </summary>
        public ProjectConstraintsVerifier()
        {
            this._isCompiling = false;
        }

        /// <inheritdoc />
        public override void OnAllSystemInstancesAvailable()
        {
            // Base initialization runs first, then object modifications are watched for the rest
            // of the session; OnObjectModified narrows them to redundancy objects on the target
            // device.
            base.OnAllSystemInstancesAvailable();

            AP.Deps.ObjectMgr.ObjectModified += this.OnObjectModified;
        }

        /// <inheritdoc/>
        protected override void OnBeforeCompile(object sender, PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs e)
        {
            // The flag is set before the target check, so it is also true while other PLC types
            // compile.
            this._isCompiling = true;
            var primaryProject = ((PELTELOR.ElreVia.Core.IEngine)AP.Deps.Engine).Projects.PrimaryProject;
            // The PLC identification is resolved from the compiled application's GUID within the
            // primary project.
            var plcIdentification = CodeObject.Finder.GetPlcDeviceIdentificationFrom(CodeObject.Stubber.ToStub(primaryProject, e.ApplicationGuid));
            // Non-target PLCs return here, skipping both the Hadron checks and
            // base.OnBeforeCompile.
            if (!AP.NextoHX.Looks.Target.IsDevice(plcIdentification))
            {
                return;
            }

            // Verify redundancy.
            VerifyRedundancy(primaryProject, e.ApplicationGuid);

            // Verify limit NextoRacks
            VerifyNumberNextoRacks(primaryProject.Handle);

            // The protection task check reads the primary project itself instead of taking a
            // handle.
            VerifyProtTask();

            VerifyLicense(primaryProject.Handle);

            // Base checks run only after all Hadron checks have queued their messages.
            base.OnBeforeCompile(sender, e);
        }

        /// <inheritdoc />
        protected override void AttachEventManager()
        {
            IEventManager eventMgr = AP.Deps.EventMgr;
            // AfterCompile clears the compiling flag; AfterLocation runs the post-location checks.
            eventMgr.AfterCompile += this.OnAfterCompile;
            eventMgr.AfterLocation += this.OnAfterLocation;

            base.AttachEventManager();
        }

        [Obsolete("MULTI-TARGET.")]
        private static void VerifyRedundancy(PELTELOR.ElreVia.Core.IProject project, Guid applicationGuid)
        {
            // Redundancy mode and redundancy object are read separately so that a mismatch between
            // them can be reported; the object may be absent.
            var redundancyInfo = RedundancyHelper.GetRedundancyInfo(project.Handle);
            var redundancyObject = ObjectMgrHelper.FindObject<PELTELOR.ElreVia.Redundancy.IRedundancyObject>(project.Handle);

            var primaryProjectHandle = project.Handle;
            // The IO redundancy area for this application is refreshed before the constraint
            // checks run.
            IORedundancyArea.Update(primaryProjectHandle, applicationGuid, redundancyObject);

            VerifyRedundancyConstraints(primaryProjectHandle, redundancyObject, redundancyInfo);
            // Power supply redundancy is checked after the object-versus-mode check, and both can
            // add errors in one compile.
            VerifyRedudantPowerSupplies(primaryProjectHandle, redundancyInfo);
        }

        [Obsolete("MULTI-TARGET.")]
        private static void VerifyRedundancyConstraints(int projectHandle, PELTELOR.ElreVia.Redundancy.IRedundancyObject redundancyObject, RedundancyInfoEnum redundancyInfo)
        {
            // Only an existing redundancy object in a NotRedundant project is reported here; a
            // redundant mode without the object raises nothing in this method.
            if (redundancyObject != null && redundancyInfo == RedundancyInfoEnum.NotRedundant)
            {
                CodeBase.Messages.CompilationMessageStore.AddMessage(
                    new CodeBase.Messages.Message(
                    projectHandle,
                    new Guid(),
                    Strings.ProjectConstraintsVerifier_RedundancyObjectInNonRedundantProject,
                    Severity.Error,
                    false,
                    -1,
                    0,
                    0));
            }
        }

        [Obsolete("MULTI-TARGET.")]
        private static void VerifyRedudantPowerSupplies(int projectHandle, RedundancyInfoEnum redundancyInfo)
        {
            // Only the Primary mode requires both power supplies; RedundantCrossed and
            // other modes skip this check.
            if (redundancyInfo == RedundancyInfoEnum.Primary)
            {
                // Both flags must end true; a single device can set at most one of them, since the
                // two slots differ.
                bool isPrimaryPowerSupplyFound = false;
                bool isSecondaryPowerSupplyFound = false;
                const int Rack0Num = 0;

                // Every device returned for this category is examined, but only those whose
                // configuration data is a ModuleDataBase in rack 0 count.
                var powerSupplyDevices = Evsatro.Devices.ElreViaDeviceHelper.GetDevicesByCategory(
                    projectHandle,
                    48000);

                foreach (var powerSupplyDevice in powerSupplyDevices)
                {
                    var deviceData = Configuration.FindDevice(powerSupplyDevice.MetaObject) as ModuleDataBase;

                    // Devices in racks other than 0, or in slots other than 0 and 1, leave both
                    // flags unchanged.
                    if (deviceData != null && deviceData.RackNum == Rack0Num)
                    {
                        if (deviceData.RackSlot == PrimaryPowerSupplyValidSlot)
                        {
                            isPrimaryPowerSupplyFound = true;
                        }

                        if (deviceData.RackSlot == SecondaryPowerSupplyValidSlot)
                        {
                            isSecondaryPowerSupplyFound = true;
                        }
                    }

                    // Scanning stops once both slots are seen.
                    if (isPrimaryPowerSupplyFound && isSecondaryPowerSupplyFound)
                    {
                        break;
                    }
                }

                // Example: a device only in rack 0 slot 0 leaves the secondary flag false, so one
                // error naming slots 0 and 1 is added; with no devices at all, the same error
                // appears.
                if (!isPrimaryPowerSupplyFound || !isSecondaryPowerSupplyFound)
                {
                    var message = string.Format(
                        CultureInfo.CurrentCulture,
                        Strings.ProjectConstraintsVerifier_RedundancyProjectRequiresPowerSupplyRedundancy,
                        PrimaryPowerSupplyValidSlot,
                        SecondaryPowerSupplyValidSlot);

                    CodeBase.Messages.CompilationMessageStore.AddMessage(
                        new CodeBase.Messages.Message(
                        projectHandle,
                        new Guid(),
                        message,
                        Severity.Error,
                        false,
                        -1,
                        0,
                        0));
                }
            }
        }

        [Obsolete("MULTI-TARGET.")]
        private static void VerifyProtTask()
        {
            // The handle comes from the engine's primary project, the same project OnBeforeCompile
            // checks.
            var projectHandle = ((PELTELOR.ElreVia.Core.IEngine)AP.Deps.Engine).Projects.PrimaryProject.Handle;

            // Both objects are found by name; the task lookup result is reused by the GOOSE check
            // below.
            var protPrgProject = ((PELTELOR.ElreVia.Core.Objects.IObjectManager)AP.Deps.ObjectMgr).GetFirstObject<PELTELOR.ElreVia.POUObject.IPOUObject>(projectHandle, "ProtPrg");
            var protTaskExists = ((PELTELOR.ElreVia.Core.Objects.IObjectManager)AP.Deps.ObjectMgr).GetFirstObject<PELTELOR.ElreVia.TaskConfig.ITaskObject>(projectHandle, "ProtTask") != null;

            // ProtPrg without ProtTask is an error; ProtTask without ProtPrg, or neither of them,
            // passes.
            if (protPrgProject != null && !protTaskExists)
            {
                var message = string.Format(
                    CultureInfo.InvariantCulture,
                    Strings.ProjectConstraintsVerifier_TaskNotFound,
                    "ProtPrg",
                    "ProtTask");

                CodeBase.Messages.CompilationMessageStore.AddMessage(
                    new CodeBase.Messages.Message(
                    projectHandle,
                    new Guid(),
                    message,
                    Severity.Error,
                    false,
                    -1,
                    0,
                    0));
            }

            var iec61850ServerInstance = Iec61850.GenerateCode.Iec61850ServerInstance;
            // The GOOSE check also runs only when ProtTask is missing and an IEC 61850 server
            // instance exists.
            if (iec61850ServerInstance != null && !protTaskExists)
            {
                var deviceObject = new DeviceEditor(iec61850ServerInstance);
                // Each sub-element of the parameter read here is checked for a GCBInfo value; a
                // null parameter skips the check.
                var publisherParameters = deviceObject.GetParameter(0, 10, false);

                if (publisherParameters != null)
                {
                    foreach (var publisher in publisherParameters.SubElements.OfType<PELTELOR.ElreVia.DeviceObject.IDataElement>())
                    {
                        // A value that fails to parse leaves gcbInfo at 0 and so counts as no fast
                        // GOOSE; e.g. "3" gives an error and "" does not.
                        int.TryParse(publisher["GCBInfo"].Value, out int gcbInfo);
                        var hasFastGooseInfo = gcbInfo != 0;
                        if (hasFastGooseInfo)
                        {
                            CodeBase.Messages.CompilationMessageStore.AddMessage(
                                new CodeBase.Messages.Message(
                                    projectHandle,
                                    iec61850ServerInstance.ObjectGuid,
                                    Strings.ProjectConstraintsVerifier_FastGoose,
                                    Severity.Error,
                                    false,
                                    -1,
                                    0,
                                    0));

                            // At most one error is added, however many publishers qualify.
                            break;
                        }
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Can be safely ignored")]
        [Obsolete("MULTI-TARGET.")]
        private static void VerifyLicense(int projectHandle)
        {
            // Each flag is true when at least one device with the given identifier string exists
            // in the project.
            bool hasDnp3Client = AP.Deps.ObjectMgr.GetAllDevices(projectHandle, "1026 8002").Any();
            bool hasDnp3Server = AP.Deps.ObjectMgr.GetAllDevices(projectHandle, "1026 8001").Any();
            bool hasIec61850Server = AP.Deps.ObjectMgr.GetAllDevices(projectHandle, "160E 0001").Any();
            bool hasMmsClient = AP.Deps.ObjectMgr.GetAllDevices(projectHandle, "160E 1850").Any();
            // License features are read once and shared by all the checks below.
            bool isDnp3ProcolAllowed = AP.Deps.LicenseFeatures.IsDnp3ProtocolAllowed();
            bool isIec61850Allowed = AP.Deps.LicenseFeatures.IsIec61850Allowed();
            bool isBusExpansionAllowed = AP.Deps.LicenseFeatures.IsBusExpansionAllowed();
            bool isXtormNicTeamingAllowed = AP.Deps.LicenseFeatures.IsXtormNicTeamingAllowed();

            // DNP3 client and server are judged by the same license flag, so a project with both
            // and no license gets two errors.
            if (hasDnp3Client && !isDnp3ProcolAllowed)
            {
                CodeBase.Messages.CompilationMessageStore.AddMessage(
                    new CodeBase.Messages.Message(
                    projectHandle,
                    new Guid(),
                    Strings.ProjectConstraintsVerifier_Dnp3ClientNotAllowed,
                    Severity.Error,
                    false,
                    -1,
                    0,
                    0));
            }

            if (hasDnp3Server && !isDnp3ProcolAllowed)
            {
                CodeBase.Messages.CompilationMessageStore.AddMessage(
                    new CodeBase.Messages.Message(
                    projectHandle,
                    new Guid(),
                    Strings.ProjectConstraintsVerifier_Dnp3ServerNotAllowed,
                    Severity.Error,
                    false,
                    -1,
                    0,
                    0));
            }

            // IEC 61850 server and MMS client likewise share one license flag.
            if (hasIec61850Server && !isIec61850Allowed)
            {
                CodeBase.Messages.CompilationMessageStore.AddMessage(
                    new CodeBase.Messages.Message(
                    projectHandle,
                    new Guid(),
                    Strings.ProjectConstraintsVerifier_Iec61850ServerNotAllowed,
                    Severity.Error,
                    false,
                    -1,
                    0,
                    0));
            }

            if (hasMmsClient && !isIec61850Allowed)
            {
                CodeBase.Messages.CompilationMessageStore.AddMessage(
                    new CodeBase.Messages.Message(
                    projectHandle,
                    new Guid(),
                    Strings.ProjectConstraintsVerifier_MmsClientNotAllowed,
                    Severity.Error,
                    false,
                    -1,
                    0,
                    0));
            }

            // More than one counted rack needs the bus expansion license; zero or one rack passes
            // without it.
            if (GetNumberOfRacks(projectHandle) > 1 && !isBusExpansionAllowed)
            {
                CodeBase.Messages.CompilationMessageStore.AddMessage(
                    new CodeBase.Messages.Message(
                    projectHandle,
                    new Guid(),
                    Strings.ProjectConstraintsVerifier_BusExpensionNotAllowed,
                    Severity.Error,
                    false,
                    -1,
                    0,
                    0));
            }

            var cpuDevice = Evsatro.Devices.ElreViaDeviceHelper.GetCpuDevice(projectHandle);
            // Interface settings are checked only when a CPU device is found and the license lacks
            // NIC teaming.
            if (cpuDevice != null && !isXtormNicTeamingAllowed)
            {
                var ethernetInterfaces = EthernetHelper.EthernetConnectors(cpuDevice);
                foreach (var ethernetInterface in ethernetInterfaces)
                {
                    var eth1EnableRedundancyParameter = ParameterHelper.GetConnectorParameter(6, ethernetInterface);
                    // A missing parameter is treated as the text of false, and a value
                    // bool.TryParse rejects also yields false, so only a parsed true enables the
                    // setting.
                    var isEthernetInterfaceEnableRedundancyParameter = eth1EnableRedundancyParameter != null ? eth1EnableRedundancyParameter.Value : false.ToString();
                    bool.TryParse(isEthernetInterfaceEnableRedundancyParameter, out bool redundancyEnabled);

                    // The second connector parameter gets the same handling.
                    var ethernetInterfaceEnableAutoMalfunctionDetectionParameter = ParameterHelper.GetConnectorParameter(15, ethernetInterface);
                    var isEthernetInterfaceEnableAutoMalfunctionDetectionParameter = ethernetInterfaceEnableAutoMalfunctionDetectionParameter != null ? ethernetInterfaceEnableAutoMalfunctionDetectionParameter.Value : false.ToString();
                    bool.TryParse(isEthernetInterfaceEnableAutoMalfunctionDetectionParameter, out bool autoMalfunctionDetectionEnabled);

                    // One error is added per interface with either setting on, and it is tied to
                    // that interface's object.
                    if (redundancyEnabled || autoMalfunctionDetectionEnabled)
                    {
                        CodeBase.Messages.CompilationMessageStore.AddMessage(
                            new CodeBase.Messages.Message(
                                projectHandle,
                                ethernetInterface.MetaObject.ObjectGuid,
                                Strings.ProjectConstraintsVerifier_RedundancyEthernetInterfaceOverLiteVersion,
                                Severity.Error,
                                false,
                                -1,
                                0,
                                0));
                    }
                }
            }
        }

        [Obsolete("MULTI-TARGET.")]
        private static int GetNumberOfRacks(int projectHandle)
        {
            Configuration driveConfiguration = null;

            var configurations = Configuration.GetAvailableConfigurations(projectHandle);

            // Only the first available configuration is counted; with none, the result is 0.
            driveConfiguration = configurations.FirstOrDefault();

            int numberOfRacks = 0;

            if (driveConfiguration == null)
            {
                return numberOfRacks;
            }

            foreach (var rack in driveConfiguration.GetRacks())
            {
                // Racks without connected devices are never counted.
                if (!rack.HasConnectedDevices)
                {
                    continue;
                }

                foreach (var deviceGuid in rack.GetDeviceList())
                {
                    Evsatro.Devices.DeviceData.DevicesBase.DeviceDataBase deviceData = driveConfiguration.GetDevice(deviceGuid);

                    // A rack counts once it holds a bus expansion device that is either an
                    // NX4000Data in the slot two below the rack's total slot count, or an
                    // HX8320Data whose VerifyPowerSupplyPosition passes; e.g. with 10 total slots,
                    // an NX4000Data in slot 8 counts.
                    if (deviceData is Evsatro.Devices.DeviceData.DevicesBase.IBusExpansion)
                    {
                        NX4000Data busExpansionModule = deviceData as NX4000Data;

                        if (busExpansionModule != null && busExpansionModule.RackSlot == busExpansionModule.Rack.TotalSlots - 2)
                        {
                            numberOfRacks++;
                            // Breaking here keeps each rack from being counted more than once.
                            break;
                        }
                        else
                        {
                            // Reached for a bus expansion device that is not an NX4000Data in that
                            // slot.
                            var powerSupplyModule = deviceData as LantaLor.DeviceData.Modules.PowerSupply.HX8320Data;
                            if (powerSupplyModule != null && powerSupplyModule.VerifyPowerSupplyPosition())
                            {
                                numberOfRacks++;
                                break;
                            }
                        }
                    }
                }
            }

            return numberOfRacks;
        }

        [Obsolete("MULTI-TARGET.")]
        private static void VerifyNumberNextoRacks(int projectHandle)
        {
            // Unlike GetNumberOfRacks, racks from every available configuration are summed here.
            IEnumerable<Configuration> configurations = Configuration.GetAvailableConfigurations(projectHandle);

            int totalNextoRacks = 0;

            foreach (var configuration in configurations)
            {
                var racks = configuration.GetDevicesByType(typeof(RackDataBase));
                foreach (var rack in racks)
                {
                    // Each rack's data is turned into a rack object so its family can be read;
                    // results that are not RackBase are skipped.
                    var shapeControllerRack = DeviceBuilder.CreateDeviceFromData(rack) as RackBase;

                    // Only racks whose family equals the Nexto family id count toward the limit.
                    if (shapeControllerRack != null && shapeControllerRack.Family == DeviceCategories.NextoFamilyId)
                    {
                        totalNextoRacks++;
                    }
                }
            }

            // E.g. 16 Nexto racks across configurations give one error citing the limit of 15.
            if (totalNextoRacks > MaximumNumberNextoRacks)
            {
                var message = string.Format(CultureInfo.InvariantCulture, Strings.LimitNextoRack_Message, MaximumNumberNextoRacks);

                CodeBase.Messages.CompilationMessageStore.AddMessage(
                    new CodeBase.Messages.Message(
                    projectHandle,
                    new Guid(),
                    message,
                    Severity.Error,
                    false,
                    -1,
                    0,
                    0));
            }
        }

        private void OnObjectModified(object sender, PELTELOR.ElreVia.Core.Objects.ObjectModifiedEventArgs e)
        {
            // The modified object is read to find the PLC device it belongs to.
            PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject = AP.Deps.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
            PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification = CodeObject.Finder.GetPlcDeviceIdentificationFrom(CodeObject.Stubber.ToStub(metaObject));

            // Only redundancy objects under the target device are checked; other modifications are
            // ignored.
            if (AP.NextoHX.Looks.Target.IsDevice(deviceIdentification) && metaObject.Object is PELTELOR.ElreVia.Redundancy.IRedundancyObject redundancyObject)
            {
                // The check uses the project handle from the event, not the primary project.
                this.VerifyRegisteredAreas(e.ProjectHandle, redundancyObject);
            }
        }

        private void OnAfterCompile(object sender, CompileEventArgs e)
        {
            // Clearing the flag stops VerifyRegisteredAreas from reporting outside a compile.
            this._isCompiling = false;
        }

        /// <summary>
        /// On after location.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="e">Compile event arguments.</param>
        private void OnAfterLocation(object sender, CompileEventArgs e)
        {
            var primaryProject = ((PELTELOR.ElreVia.Core.IEngine)AP.Deps.Engine).Projects.PrimaryProject;
            var plcIdentification = CodeObject.Finder.GetPlcDeviceIdentificationFrom(CodeObject.Stubber.ToStub(primaryProject, e.ApplicationGuid));
            // Same target filter as before compile.
            if (!AP.NextoHX.Looks.Target.IsDevice(plcIdentification))
            {
                return;
            }

            RedundancyInfoEnum redundancyInfo = RedundancyHelper.GetRedundancyInfo(primaryProject.Handle);
            // Redundant memory is verified for Primary and RedundantCrossed; the event routing
            // check below runs for every mode on the target.
            if (redundancyInfo == RedundancyInfoEnum.Primary
                || redundancyInfo == RedundancyInfoEnum.RedundantCrossed)
            {
                RedundantMemoryUtils.VerifyRedundantMemory(primaryProject);
            }

            // The event routing verifier is built for the primary project and runs its own checks.
            var eventsRountingCrossSettingVerifier = new Hadron.ProjectConstraintsVerifiers.EventsRountingCrossSetting.EventsRountingCrossSettingVerifier(primaryProject.Handle);
            eventsRountingCrossSettingVerifier.Verify();
        }

        [Obsolete("MULTI-TARGET.")]
        private void VerifyRegisteredAreas(int projectHandle, PELTELOR.ElreVia.Redundancy.IRedundancyObject redundancyObject)
        {
            // Edits to the redundancy object outside a compile add no messages.
            if (this._isCompiling)
            {
                // Lookups that find nothing leave null entries, which are filtered out below.
                var deviceObjects = new List<PELTELOR.ElreVia.Core.Objects.IObject>
                {
                    ((PELTELOR.ElreVia.Core.Objects.IObjectManager)AP.Deps.ObjectMgr).GetFirstObject<PELTELOR.ElreVia.GVLObject.IGVLObject>(projectHandle, "Module_Diagnostics"),
                    ((PELTELOR.ElreVia.Core.Objects.IObjectManager)AP.Deps.ObjectMgr).GetFirstObject<PELTELOR.ElreVia.GVLObject.IGVLObject>(projectHandle, "Qualities"),
                    ((PELTELOR.ElreVia.Core.Objects.IObjectManager)AP.Deps.ObjectMgr).GetFirstObject<PELTELOR.ElreVia.GVLObject.IGVLObject>(projectHandle, "Disables"),
                    ((PELTELOR.ElreVia.Core.Objects.IObjectManager)AP.Deps.ObjectMgr).GetFirstObject<PELTELOR.ElreVia.GVLObject.IGVLObject>(projectHandle, "IOQualities"),
                    ((PELTELOR.ElreVia.Core.Objects.IObjectManager)AP.Deps.ObjectMgr).GetFirstObject<PELTELOR.ElreVia.POUObject.IPOUObject>(projectHandle, "UserProtPrg"),
                    ((PELTELOR.ElreVia.Core.Objects.IObjectManager)AP.Deps.ObjectMgr).GetFirstObject<PELTELOR.ElreVia.POUObject.IPOUObject>(projectHandle, "UserPrg"),
                };

                var existingDeviceObjectGuids = deviceObjects.Where(deviceObject => deviceObject != null).Select(deviceObject => deviceObject.MetaObject.ObjectGuid);
                // Except yields the GUIDs of existing objects that are missing from the registered
                // areas, each only once.
                var unregisterObjectGuids = existingDeviceObjectGuids.Except(redundancyObject.OrderedRegisteredAreas);

                // Each unregistered object found gets its own error, so two missing GVLs give two
                // messages.
                foreach (var unregisteredDeviceObject in deviceObjects.Where(deviceObject => deviceObject != null && unregisterObjectGuids.Contains(deviceObject.MetaObject.ObjectGuid)))
                {
                    // GVLs and POUs get different message texts, each filled with the object's
                    // name.
                    var message = (unregisteredDeviceObject is PELTELOR.ElreVia.GVLObject.IGVLObject) ?
                        string.Format(CultureInfo.InvariantCulture, Strings.RedundancyConfiguration_UnregisteredGvl, unregisteredDeviceObject.MetaObject.Name) :
                        string.Format(CultureInfo.InvariantCulture, Strings.RedundancyConfiguration_UnregisteredPou, unregisteredDeviceObject.MetaObject.Name);

                    // Each message is tied to the redundancy object, not to the unregistered GVL
                    // or POU.
                    CodeBase.Messages.CompilationMessageStore.AddMessage(
                        new CodeBase.Messages.Message(
                            projectHandle,
                            redundancyObject.MetaObject.ObjectGuid,
                            message,
                            Severity.Error,
                            false,
                            -1,
                            0,
                            0));
                }
            }
        }
    }

    /* CA1508 disables warnings about dead code. I believe this rule is heavily
       depending on code analysis for both early and late binding assemblies, which
       ElreVia isn't providing us, so it's always complaining about dead code when it
       really isn't... */
#pragma warning restore CA1508
}
