/*
 * Finds configuration errors in every J1939 manager and the ECU devices below it, stores them as
 * messages and passes the compile-relevant ones to the language model. PrecompileCheck calls
 * Check, which walks the manager GUIDs, reads each manager object and runs CheckErrors on it.
 * CheckErrors first checks the manager's config version, then each child ECU through
 * CheckEcuErrors, and finally looks for ECUs sharing an address. The errors are ConfigVersionError
 * and other J1939ErrorBase subclasses, whose LanguageModel text is built from their Severity and
 * Text.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;
using PELTELOR.ElreVia.DeviceEditorJ1939.Util;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors
{
    public static class ConfigChecker
    {
        #region Methods (1) 

        // Public Methods (1) 

        /// <summary>
        /// Checks the configurations for errors and sets the compile error messages
        /// </summary>
        public static void PrecompileCheck()
        {
            // Passing false makes Check include every manager, not only compile-relevant ones, so
            // the message list shows all errors.
            const bool bOnlyCompileMessages = false;
            LList<IJ1939Error> listAll = Check(bOnlyCompileMessages);
            // Only errors flagged as compile messages go to the language model; the message
            // storage below gets the full list.
            LList<IJ1939Error> listPrecompile = listAll.FindAll(e => e.CompileMessage);
            
            // Clearing the J1939 category first keeps messages from an earlier run from piling up
            // alongside the new ones.
            APEnvironment.MessageStorage.ClearMessages(J1939MessageCategory.Instance);
            foreach (var error in listAll) 
            {
                APEnvironment.MessageStorage.AddMessage(J1939MessageCategory.Instance, error);
            }

            APEnvironment.J1939Singleton.LanguageModelProvider.UpdatePrecompileMessages(listPrecompile);
        }

        /// <summary>
        /// Collects the errors of all managers in the buffer. With bOnlyCompileMessages true, only
        /// managers that DeviceHelper reports as compile-relevant are checked; with false, all of
        /// them are.
        /// </summary>
        public static LList<IJ1939Error> Check(bool bOnlyCompileMessages)
        {
            LList<IJ1939Error> listErrors = new LList<IJ1939Error>();

            try
            {
                // -1 stands for "no primary project" and is still passed on to the helpers.
                int handle = -1;
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                foreach (Guid guidManager in APEnvironment.J1939Singleton.J1939ManagerDeviceBuffer.DeviceGuids)
                {
                    // The `||` has lower precedence than `&`, so the test reads (relevant and
                    // onlyCompile) or not onlyCompile.
                    if (DeviceHelper.IsDeviceRelevantForCompile(handle, guidManager) & bOnlyCompileMessages ||
                        !bOnlyCompileMessages)
                    {
                        listErrors.AddRange(GetJ1939ManagerErrors(handle, guidManager));
                    }
                }
            }
            catch
            {

            }
            return listErrors;
        }

        /// <summary>
        /// Reads the manager object and checks it. The compile-relevance flag is handed down and
        /// stored on each error it produces. An exception yields an empty list.
        /// </summary>
        public static LList<IJ1939Error> GetJ1939ManagerErrors(int nProjectHandle, Guid managerGuid)
        {
            LList<IJ1939Error> listErrors = new LList<IJ1939Error>();
            try
            {
                IMetaObject managerMeta = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, managerGuid);
                listErrors.AddRange(CheckErrors(managerMeta, DeviceHelper.IsDeviceRelevantForCompile(nProjectHandle, managerGuid)));
            }
            catch
            { }

            return listErrors;
        }


        /// <summary>
        /// Check for a single manager (J1939Manager) a specific Project
        /// </summary>
        /// <returns>List of Error Message which occured</returns>
        private static IEnumerable<IJ1939Error> CheckErrors(IMetaObject managerMeta, bool bCompileRelevant)
        {
            // The order matters: the manager version check runs first, then every ECU, and only
            // then the address conflict check, because the ECU pass fills the address map that the
            // conflict check reads.
            LList<IJ1939Error> errorList = new LList<IJ1939Error>();

            var device = DeviceHelper.GetDeviceObject(managerMeta);
            
            var busConnector = J1939Helper.GetJ1939ManagerConnector(device);

            ConfigVersionError configVersionError = CheckConfigVersion(device);
            if (configVersionError != null)
            {
                errorList.Add(configVersionError);
            }


            var ecuInfos = APEnvironment.DeviceMgr.GetChildDevices(busConnector);
            // Maps each ECU address to the child devices configured with it. CheckEcuErrors fills
            // it and CheckAddressConflicts evaluates it.
            var dtAddresses = new Dictionary<byte, List<IDeviceManagerInfo>>();
            foreach (IDeviceManagerInfo info in ecuInfos)
            {
                // Child entries that are not devices are skipped, so they neither get checked nor
                // take an address.
                if (!info.IsDevice)
                {
                    continue;
                }

                errorList.AddRange(CheckEcuErrors(bCompileRelevant, dtAddresses, info));                
            }
            
            errorList.AddRange(CheckAddressConflicts(bCompileRelevant, dtAddresses));
 
            return errorList;
        }

        /// <summary>
        /// Reports one AddressConflictError per address used by more than one ECU. The error is
        /// attached to the first device in that address group, and all devices in the group are
        /// passed along.
        /// </summary>
        private static IEnumerable<IJ1939Error> CheckAddressConflicts(bool bCompileRelevant, Dictionary<byte, List<IDeviceManagerInfo>> dtAddresses)
        {
            LList<IJ1939Error> errorList = new LList<IJ1939Error>();

            foreach (KeyValuePair<byte, List<IDeviceManagerInfo>> pair in dtAddresses)
            {
                List<IDeviceManagerInfo> lInfos = pair.Value;
                if (lInfos.Count <= 1)
                {
                    continue;
                }

                int nLocalECUCount = 0;
                int nRemoteECUCount = 0;

                foreach (IDeviceManagerInfo info in lInfos)
                {
                    if (J1939Helper.IsLocalDevice(info.Object as IDeviceObject))
                    {
                        nLocalECUCount++;
                    }
                    else
                    {
                        nRemoteECUCount++;
                    }
                }

                // One local and one remote ECU may share an address. For example, {local, remote}
                // is skipped, while {remote, remote} or {local, remote, remote} is reported.
                if ((nLocalECUCount == 1) && (nRemoteECUCount == 1))
                {
                    continue;
                }

                //Error Message
                AddressConflictError addrConflictError =
                    new AddressConflictError(lInfos[0].ProjectHandle, lInfos[0].ObjectGuid, pair.Key, bCompileRelevant, pair.Value);
                errorList.Add(addrConflictError);
            }

            return errorList;
        }



        /// <summary>
        /// Checks one ECU. As a side effect it registers the ECU under its configured address in
        /// dtAddresses, so it must run for all ECUs before CheckAddressConflicts.
        /// </summary>
        private static IEnumerable<IJ1939Error> CheckEcuErrors(bool bCompileRelevant, Dictionary<byte, List<IDeviceManagerInfo>> dtAddresses, IDeviceManagerInfo info)
        {
            var ecu = info.Object as IDeviceObject;

            LList<IJ1939Error> errorList = new LList<IJ1939Error>();

            var ecuConnector = J1939Helper.GetJ1939ECUConnector(ecu);

            //Is Configuration Version Compatible?
            ConfigVersionError configVersionError = CheckConfigVersion(ecu);
            if (configVersionError != null)
            {
                errorList.Add(configVersionError);
            }

            // The model loads the ECU's address and local/remote flag from its J1939 connector.
            // Both values are used below.
            ECUConfigModel configModel = new ECUConfigModel();
            configModel.LoadData(ecuConnector);

            //Check AddressConflicts
            List<IDeviceManagerInfo> lInfos;
            // The first ECU seen with an address creates the list, and later ECUs with the same
            // address are appended to it.
            if (!dtAddresses.TryGetValue(configModel.byAddress, out lInfos))
            {
                lInfos = new List<IDeviceManagerInfo>();
                dtAddresses.Add(configModel.byAddress, lInfos);
            }

            lInfos.Add(info);
            
            //Check for LB.Errors
            J1939PGConfigHelper pgHelper = new J1939PGConfigHelper(true); //LB- PGs
            // Helper built with true, matching the "LB" PGs in the comment. The enabled PGs in
            // this set are checked on every ECU, remote or local.
            pgHelper.LoadPGsFromConfig(ecuConnector);
            // Each enabled PG is checked against a copy of the full PG list, disabled ones
            // included, so cross-PG rules see the whole configuration.
            foreach (ConfigParameterGroup pgConfig in pgHelper.PgList.Where(pg => pg.Enabled))
            {
                //Check for ErrorConditions like "Pgs must be defined", ".. size must be equal"...
                errorList.AddRange(pgConfig.CheckConsistency(info.ProjectHandle,
                                                                info.ObjectGuid,
                                                                bCompileRelevant,
                                                                    new List<ConfigParameterGroup>(pgHelper.PgList),
                                                                    configModel.bLocalDevice));
                                
            }

            // Remote ECUs stop here. Only local ECUs also get the second PG set checked.
            if (!configModel.bLocalDevice)
                return errorList;

            // Helper built with false loads the remaining PGs, which are then checked the same way
            // as the first set.
            J1939PGConfigHelper pgHelper2 = new J1939PGConfigHelper(false); //all other PGs
            pgHelper2.LoadPGsFromConfig(ecuConnector);
            foreach (ConfigParameterGroup pgConfig in pgHelper2.PgList.Where(pg => pg.Enabled))
            {
                //Check for ErrorConditions like "Pgs must be defined", ".. size must be equal"...
                errorList.AddRange(pgConfig.CheckConsistency(info.ProjectHandle,
                                                                info.ObjectGuid,
                                                                bCompileRelevant,
                                                                    new List<ConfigParameterGroup>(pgHelper2.PgList),
                                                                    configModel.bLocalDevice));

            }

            return errorList;
        }

        /// <summary>
        /// Check if the Config Version of the current J1939Project and the LibConfigVersion is compatible
        /// </summary>
        /// <param name="device">can be Manager or any device (ECU, Device connected at Manager)</param>
        /// <returns>ConfigVersionError if version is not compatible, otherwise null</returns>
        private static ConfigVersionError CheckConfigVersion(IDeviceObject device)
        {
            // Compares the version stored in the device with the one reported by the library for
            // the device's application. It returns null when no error applies.
            ConfigVersionError configVersionError = null;

            Version deviceConfigVersion = J1939Helper.ReadConfigVersionParam(device);

            // The application is looked up through the first connector. If it is not an
            // IIoProvider, the handle falls back to -1 and the GUID to Guid.Empty.
            IMetaObject application = ((device.Connectors[0] as IIoProvider)?.GetApplication());
            Version libConfigVersion_Before3_3 = null;
            int nProjectHandle = application?.ProjectHandle ?? -1;
            Guid deviceGuid = application?.ObjectGuid ?? Guid.Empty;

            Version libConfigVersion = LibraryHelper.GetLibConfigVersion(nProjectHandle, deviceGuid, out libConfigVersion_Before3_3);

            // A missing version on either side defaults to 3.5.0.0. So if both are missing, they
            // compare equal and no error is raised.
            if (libConfigVersion == null)
                libConfigVersion = new Version(3, 5, 0, 0);

            if (deviceConfigVersion == null)
                deviceConfigVersion = new Version(3, 5, 0, 0);

            if (libConfigVersion_Before3_3 != null && libConfigVersion != deviceConfigVersion)
            {
                configVersionError = new ConfigVersionError(nProjectHandle, device.MetaObject.ObjectGuid, true, deviceConfigVersion, libConfigVersion);
            }
            return configVersionError;
        } 
        #endregion Methods 
    }


    /// <summary>
    /// Error for a device whose stored config version differs from the library's. It is always
    /// created as a compile message with severity Error.
    /// </summary>
    internal class ConfigVersionError : J1939ErrorBase
    {
        private readonly Version _deviceConfigVersion;
        private readonly Version _libConfigVersion;

        public ConfigVersionError(int nProjectHandle, Guid objectGuid, bool bCompileMessage, Version deviceConfigVersion, Version libConfigVersion)
            : base(nProjectHandle, objectGuid, bCompileMessage)
        {
            _deviceConfigVersion = deviceConfigVersion;
            _libConfigVersion = libConfigVersion;
        }

        public override Severity Severity
        {
            get
            {
                return Severity.Error;
            }
        }

        public override string Text
        {
            get
            {
                IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);
                string stDeviceName = string.Empty;

                if (metaObject != null)
                    stDeviceName = metaObject.Name;

                // The message text depends on the direction. A device version lower than the
                // library's gives the upgrade text, for example 3.4 < 3.5. Any other difference
                // gives the downgrade text.
                if (_deviceConfigVersion < _libConfigVersion)
                {
                    return string.Format(ErrorTexts.IncompatibleConfigVersionUpgradeDevice, stDeviceName, _deviceConfigVersion, _libConfigVersion);
                }
                else
                {
                    return string.Format(ErrorTexts.IncompatibleConfigVersionDowngradeDevice, stDeviceName, _deviceConfigVersion, _libConfigVersion);
                }
            }
        }
    }


    /// <summary>
    /// base class which every error of the DE should implement
    /// </summary>
    public abstract class J1939ErrorBase : IJ1939Error
    {
        /// <summary>
        /// The handle and GUID identify the device the error belongs to. They are used for the name
        /// lookup and for the messageguid tag.
        /// </summary>
        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }

        protected J1939ErrorBase(int nProjectHandle, Guid objectGuid, bool bCompileMessage)
        {
            this.ProjectHandle = nProjectHandle;
            this.ObjectGuid = objectGuid;
            this.CompileMessage = bCompileMessage;
        }

        /// <summary>
        /// name of device which produced the error
        /// </summary>
        protected string DeviceName
        {
            get
            {
                // If there is no project (-1) or no object (Guid.Empty), the name is empty without
                // any lookup. A failed lookup also leaves it empty.
                if (ProjectHandle == -1 || ObjectGuid == Guid.Empty)
                    return string.Empty;

                IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);
                string stDeviceName = string.Empty;

                if (metaObject != null)
                    stDeviceName = metaObject.Name;

                return stDeviceName;
            }
        }

        /// <summary>
        /// true, if this message should be handled as a compilation message
        /// this decides about the possibility to switch the languagemodel tag
        /// to another message. Compile messages are switched to show_compile,
        /// all of the other messages are switched to show_precompile.
        /// </summary>
        public bool CompileMessage { get; private set; }

        /// <summary>
        /// part of the IMessage3-Interface
        /// </summary>
        /// <returns>Languagemodel per Error: an optional {messageguid objectguid}{p position} part,
        /// followed by the error text tagged with show_precompile and with show_compile</returns>
        public string LanguageModel
        {
            get
            {
                string stText = this.Text;

                // optional message guid identification
                string stLm = string.Empty;
                string stList;
                // The list tag comes from the severity. A severity outside the three handled
                // values gives an empty tag.
                switch (this.Severity)
                {
                    case Severity.Error:
                        stList = "error";
                        break;
                    case Severity.Warning:
                        stList = "warning";
                        break;
                    case Severity.Information:
                        stList = "info";
                        break;
                    default:
                        stList = string.Empty;
                        break;
                }
                // The messageguid and position part is written only for a real object GUID. With
                // Guid.Empty the text starts directly with the tagged entries.
                if (this.ObjectGuid != Guid.Empty)
                {
                    stLm = string.Format("{0}{{messageguid '{1}'}}\n{{p {2} }}\n", stLm, ObjectGuid, Position);
                }
                // With Severity.Error, text "X" and a GUID, this ends as "{messageguid '…'}\n{p 0
                // }\n{error 'X' show_precompile}\n{error 'X' show_compile}\n\r". The text is
                // inserted as it is, between single quotes.
                stLm = stLm + "{" + stList + " '" + stText + "' show_precompile}\n{" + stList + " '" + stText + "' show_compile}\n\r";
                
                return stLm;
            }
        }

        #region IMessage Members

        /// <summary>
        /// part of the IMessage3-Interface
        /// </summary>
        public virtual long Position
        {
            get { return 0; }
        }

        /// <summary>
        /// part of the IMessage3-Interface
        /// </summary>
        public virtual short PositionOffset
        {
            get { return 0; }
        }

        /// <summary>
        /// part of the IMessage3-Interface
        /// </summary>
        public virtual short Length
        {
            get { return 0; }
        }

        /// <summary>
        /// part of the IMessage3-Interface
        /// </summary>
        /// <returns>null</returns>
        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// part of the IMessage3-Interface
        /// </summary>
        public abstract Severity Severity { get; }

        /// <summary>
        /// part of the IMessage3-Interface
        /// </summary>
        public abstract string Text { get; }

        /// <summary>
        /// part of the IMessage3-Interface
        /// </summary>
        /// <returns>null</returns>
        public virtual uint? Number
        {
            get { return null; }
        }

        /// <summary>
        /// part of the IMessage3-Interface
        /// </summary>
        /// <returns>null</returns>
        public virtual string Prefix
        {
            get { return null; }
        }

        /// <summary>
        /// part of the IMessage3-Interface
        /// </summary>
        /// <returns>null</returns>
        public virtual MessageDetailsHandler DetailsHandler
        {
            get { return null; }
        }

        /// <summary>
        /// part of the IMessage3-Interface
        /// </summary>
        /// <returns>null</returns>
        public virtual object DetailsHandlerData
        {
            get { return null; }
        }

        /// <summary>
        /// part of the IMessage3-Interface
        /// </summary>
        public virtual System.Drawing.Color FontColor
        {
            get { return System.Drawing.Color.Empty; }
        }
        #endregion
    }
}
