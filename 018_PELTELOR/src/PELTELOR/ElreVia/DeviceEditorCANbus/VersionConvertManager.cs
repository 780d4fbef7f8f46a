/*
 * Reads, writes and converts the CAN configuration version, which is stored as a packed 32-bit
 * host parameter on CAN manager and remote-device connectors. It also decides whether a
 * configuration version fits the version of the referenced CANopen stack library. Every read goes
 * through ReadVersionParam, which unpacks the stored number into four bytes or, when no version
 * parameter exists, infers 3.5.0 or 3.5.1 from the SDO parameters. SetVersion and
 * SetRequiredVersion pack a Version the opposite way. ConvertConfiguration wraps each slave of a
 * master in a RemoteDeviceContainer and runs ConvertConfigOfSlave on each one, then commits or
 * reverts all containers together before storing the destination version on the master. A second
 * static class reads boolean OEM customization switches from one section, and each switch has its
 * own default when it is unset.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorCANbus;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Holds no state of its own. Every method works on project objects fetched through
    /// APEnvironment, so the results depend on the primary project and the object manager at call
    /// time.
    /// </summary>
    public static class CANConfigVersionManager
    {
        /// <summary>
        /// Upper bound for ConvertConfiguration: a destination version above this value is refused
        /// before any object is opened or any progress is shown.
        /// </summary>
        public static readonly System.Version LATEST_CONFIG_VERSION = new System.Version(3, 5, 1, 0);

        #region Functional implementation

        /// <summary>
        /// Determines whether a certain ElreVia version in use supports config version upgrade of the CanOpen manager and the CAN slaves
        /// </summary>
        /// <param name="MinimalVersion">minimal version that is needed</param>
        /// <returns>true if upgrade is possible, false otherwise</returns>
        public static bool CheckVersionProfile(System.Version MinimalVersion)
        {
            PELTELOR.ElreVia.Core.Components.Profile globalProfile;
            string displayName;
            // Stays 0 only until the primary project is found. When there is no primary project,
            // the method returns false before the handle is used.
            int nHandle = 0;
            //Projekt bestimmen, in dem dieses Profil gespeichert ist
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            else
            {
                // Without a primary project no storage profile can be read, so the config upgrade
                // is reported as not supported.
                return false;
            }
            // Both the lookup result and a non-null profile are needed. A failed lookup or a
            // missing profile makes the method return false.
            if (APEnvironment.ObjectMgr.GetProfile(nHandle, out globalProfile, out displayName) && globalProfile != null)
            {
                //Target version
                VersionConstraint versionconstraint = globalProfile.GetVersionConstraint(new System.Guid("2A785A6D-F546-47d1-9107-6BCAA0F232CF"));
                ExactVersionConstraint exactTargetVersion = versionconstraint as ExactVersionConstraint;
                return ((versionconstraint is NewestVersionConstraint || (exactTargetVersion != null && exactTargetVersion.Version >= MinimalVersion)));
            }
            return false;
        }

        #region version handling

        /// <summary>
        /// Resolves a manager by GUID in the primary project and reads its required-config
        /// parameter. The result is null for an empty GUID or when the fetched object is not a
        /// device object.
        /// </summary>
        public static System.Version GetRequiredConfigVersion(System.Guid managerguid)
        {
            // Null is the answer for every case in which no manager device could be read.
            System.Version RequiredConfigVersion = null;

            int nHandle = 0;
            //Projekt bestimmen, in dem dieses Profil gespeichert ist
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }

            // An empty GUID skips the object lookup entirely and leaves the result null.
            if (managerguid != System.Guid.Empty)
            {
                IDeviceObject managerToRead = DeviceObjectHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(nHandle, managerguid));
                if (managerToRead != null)
                {
                    RequiredConfigVersion = GetRequiredConfigVersion(managerToRead);
                }
            }

            return RequiredConfigVersion;
        }
        /// <summary>
        /// Same unpacking and fallback rules as GetConfigVersion, applied to the required-config
        /// parameter. When that parameter is missing, the 3.5.0 or 3.5.1 inference still runs and
        /// returns a version.
        /// </summary>
        public static System.Version GetRequiredConfigVersion(IDeviceObject manager)
        {
            return ReadVersionParam(manager, CANConstants.CAN_REQUIREDCONFIG_VERSION);
        }

        /// <summary>
        /// GUID form of GetConfigVersion. It returns null for an empty GUID or a non-device object;
        /// otherwise it returns whatever ReadVersionParam gives for the device.
        /// </summary>
        public static System.Version GetConfigVersion(System.Guid deviceguid)
        {
            System.Version deviceversion = null;

            int nHandle = 0;
            //Projekt bestimmen, in dem dieses Profil gespeichert ist
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }

            if (deviceguid != System.Guid.Empty)
            {
                IMetaObject device = APEnvironment.ObjectMgr.GetObjectToRead(nHandle, deviceguid);
                // The device object is fetched from the same meta object twice: once to test it
                // and once to pass it on.
                if(DeviceObjectHelper.GetDeviceObject(device) != null)
                {
                    deviceversion = GetConfigVersion(DeviceObjectHelper.GetDeviceObject(device));
                }
            }

            return deviceversion;
        }
        public static System.Version GetConfigVersion(IDeviceObject device)
        {
            return ReadVersionParam(device, CANConstants.CAN_CONFIG_VERSION);
        }

        /// <summary>
        /// Scans connectors in order. The first CAN_TYPE or REMOTE_DEVICE connector with a host
        /// parameter set decides the result, either by decoding the parameter or by inferring 3.5.0
        /// or 3.5.1. The only way past it is a stored value that cannot be converted to UInt32, in
        /// which case the scan moves on to the next connector.
        /// </summary>
        private static System.Version ReadVersionParam(IDeviceObject device, long lParamId)
        {
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            // These are the only cases that return null. Every other path ends with a Version,
            // including the 3.5.0 default when no connector qualifies.
            if (device == null || device.Connectors == null || converter == null)
                return null;
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.HostParameterSet != null)
                {
                    if (connector.ModuleType == CANConstants.CAN_TYPE || connector.ModuleType == CANConstants.REMOTE_DEVICE)
                    {
                        if (connector.HostParameterSet.Contains(lParamId))
                        {
                            IParameter hostparameter = connector.HostParameterSet.GetParameter(lParamId);

                            object value;
                            TypeClass typeClass;
                            // The converter turns the parameter's IEC literal text into an
                            // integer. If the boxed value cannot become a UInt32, the catch skips
                            // to the next connector instead of failing the read.
                            converter.GetInteger(hostparameter.Value, out value, out typeClass);

                            uint iVal;
                            try
                            {
                                iVal = Convert.ToUInt32(value);
                            }
                            catch
                            {
                                continue;
                            }

                            // On a little-endian host, byte 0 is the lowest byte of the number.
                            // For example, 50659584 (0x03050100) gives bytes 00, 01, 05, 03.
                            byte[] valueByteArray = BitConverter.GetBytes(iVal);
                            if (valueByteArray.Length != 4)
                                break;
                            // Highest byte becomes Major and lowest becomes Revision, which
                            // reverses the packing in SetVersion. The example value decodes to
                            // 3.5.1.0.
                            return new System.Version((int)valueByteArray[3], (int)valueByteArray[2], (int)valueByteArray[1], (int)valueByteArray[0]);
                        }

                        // maybe it's a script that was created for config version 3.5.1 - check for an SDO parameter ...
                        // V3.5.1 always contains the SDO parameter, so this is the only hint for us to distinguish between 3.5.0 and 3.5.1 scripts
                        bool isPre351Script = false;
                        // Only REMOTE_DEVICE connectors are inspected. For them the flag is set
                        // when the SDO-count parameter is absent and the SDO start address is
                        // missing, is not an IParameter10, or has a type starting with
                        // 'localtypes:array'. A CAN_TYPE connector, or any exception during these
                        // checks, leaves the flag false.
                        try
                        {
                            if (connector.ModuleType == CANConstants.REMOTE_DEVICE)
                            {
                                if (connector.HostParameterSet.Contains(CANConstants.CAN_NUMBER_OF_SDO_ADDRESS) == false)
                                {
                                    if (connector.HostParameterSet.Contains(CANConstants.CAN_SDO_START_ADDRESS))
                                    {
                                        // for CCMO script the parameter is there, but it's always of type IParameterUnknown
                                        IParameter10 para = connector.HostParameterSet.GetParameter(CANConstants.CAN_SDO_START_ADDRESS) as IParameter10;
                                        if (para != null)
                                        {
                                            // Lower-casing and trimming first make the prefix test
                                            // independent of case and surrounding spaces in the
                                            // stored type name.
                                            if (para.ParamType.ToLowerInvariant().Trim().StartsWith("localtypes:array"))
                                                isPre351Script = true;
                                        }
                                        else
                                            isPre351Script = true;
                                    }
                                    else
                                        isPre351Script = true;
                                }
                            }
                        }
                        catch { }
                        if (isPre351Script)
                            return new System.Version(3, 5, 1, 0);
                        else
                            return new System.Version(3, 5, 0, 0);
                    }
                }
            }

            // we can just return version 3.5.0 as default because there has been no config version before
            return new System.Version(3, 5, 0, 0);
        }

        /// <summary>
        /// Checks Whether the CanOpenStack version is compatible with the Config version
        /// </summary>
        /// <param name="ConfigVersion">Version of Decvice Configuration</param>
        /// <param name="StackVersion">Version of CanOpenStack</param>
        /// <returns>true if versions are compatible </returns>
        public static bool IsCompatible(System.Version ConfigVersion, System.Version StackVersion)
        {
            if (ConfigVersion >= new System.Version(3, 5, 1, 0) && StackVersion < new System.Version(3, 5, 1, 0) ||
                ConfigVersion < new System.Version(3, 5, 1, 0) && StackVersion >= new System.Version(3, 5, 1, 0))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the master's config version with every referenced stack library and stops with
        /// false at the first incompatible one. StackVersion is left holding the version of the
        /// last library parsed. If ConfigVersion is null, every library is skipped and the result
        /// is true.
        /// </summary>
        public static bool CheckVersion(System.Guid canMasterGuid, int nProjectHandle, System.Guid IoApplication, out System.Version ConfigVersion, out System.Version StackVersion)
        {
            ConfigVersion = null;
            StackVersion = null;

            try
            {
                ConfigVersion = CANConfigVersionManager.GetConfigVersion(canMasterGuid);

                StackVersion = null;
                // Asks the loader for the referenced libraries whose name and vendor match the
                // given strings, in the project and IO application passed in.
                IEnumerable libraries = APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, IoApplication, "PELTELOR CANopenStack", "PELTELOR - Smart Software Solutions GmbH", true, true);
                foreach (string lib in libraries)
                {
                    string libName;
                    string libVersion;
                    string libPath;
                    APEnvironment.LibraryLoader.ParseDisplayName(lib, out libName, out libVersion, out libPath);
                    // System.Version parsing throws on text that is not two to four numeric parts.
                    // The outer catch then ends the loop, and the method returns true with
                    // whatever out values were set so far.
                    StackVersion = new System.Version(libVersion);

                    // Comparison uses a separate value so that StackVersion keeps the library
                    // version exactly as parsed, even when it is remapped below.
                    System.Version CompareVersion = StackVersion;
                    if (ConfigVersion == null)
                        continue;

                    if (StackVersion.Major == 0)
                    {
                        string strMinor = StackVersion.Minor.ToString();
                        if (strMinor.StartsWith("3"))
                        {
                            strMinor = strMinor.Remove(0, 1);
                            if (!string.IsNullOrWhiteSpace(strMinor))
                            {
                                CompareVersion = new System.Version(3, int.Parse(strMinor), StackVersion.Build, StackVersion.Revision);
                            }
                        }
                    }

                    // Any single incompatible library decides the whole check, and the libraries
                    // after it are not examined.
                    if (!CANConfigVersionManager.IsCompatible(ConfigVersion, CompareVersion))
                    {
                        return false;
                    }
                }
            }
            catch { }
            return true;
        }
        #endregion

        #region config conversion

        /// <summary>
        /// Conversion is allowed only when every direct sub-object of the master has its device
        /// description available. The first one without a description sets the error text and
        /// returns false. A master with no sub-objects passes, with an empty message.
        /// </summary>
        public static bool IsConfigConversionAllowed(int projectHandle, System.Guid canMasterGuid, out string errorMessage)
        {
            errorMessage = String.Empty;

            IMetaObjectStub master = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, canMasterGuid);
            foreach (System.Guid slaveGuid in master.SubObjectGuids)
            {
                if (!DeviceObjectHelper.CheckDevdescAvailable(projectHandle,slaveGuid))
                {
                    errorMessage = Strings.Error_MissingDevdesc;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Converts all slaves of a master between config versions as one unit. Every container is
        /// opened first and then converted. If any slave fails or anything throws, the finally
        /// block reverts every opened container; otherwise it commits all of them and then stores
        /// DestinationVersion on the master. The return value tells which of the two happened.
        /// </summary>
        public static bool ConvertConfiguration(int projectHandle, System.Guid canMasterGuid, System.Version CurrentVersion, System.Version DestinationVersion)
        {
            bool success = false;
            bool RevertOnFinish = false;
            // Owns every container opened in this run. The finally block hands each one back,
            // including the containers opened before an exception cut the gathering loop short.
            List<RemoteDeviceContainer> lContainers = new List<RemoteDeviceContainer>();
            IProgressCallback progress = null;

            string errorMessage;
            // Both preconditions are checked before the profile, the progress display or any
            // object is touched. The error text is not passed on.
            if (DestinationVersion > CANConfigVersionManager.LATEST_CONFIG_VERSION || !IsConfigConversionAllowed(projectHandle, canMasterGuid, out errorMessage))
            {
                return false;
            }

            try
            {
                // force upgrade of profile. We can safely assume that it is needed when we upgrade the config and we don't have the correct version
                if (!CANConfigVersionManager.CheckVersionProfile(new System.Version(3, 5, 1, 0)))
                    APEnvironment.ObjectMgr.ForceUpgradeStorageProfile(projectHandle);

                // Start lengthy operation
                progress = APEnvironment.Engine.StartLengthyOperation();

                // Gather Object
                IMetaObjectStub master = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, canMasterGuid);

                // The first progress task counts one step per sub-object while the containers are
                // opened.
                progress.NextTask(Strings.PrepareConversion,master.SubObjectGuids.Length,string.Empty);
                foreach (System.Guid slaveGuid in master.SubObjectGuids)
                {
                    progress.TaskProgress(string.Empty);
                    // Each slave and its modules are opened for modification here and stay open
                    // until SetObject is called in the finally block.
                    RemoteDeviceContainer container = new RemoteDeviceContainer(projectHandle, slaveGuid,true);
                    lContainers.Add(container);
                }

                // Set Objects
                progress.NextTask(Strings.ConvertingConfig,master.SubObjectGuids.Length,Strings.Devices);
                foreach (RemoteDeviceContainer c in lContainers)
                {
                    progress.TaskProgress(c.MetaDevice.Name);
                    // An early return marks the run for revert, so finally hands every container
                    // back with false and the master's version is not stored.
                    if (!CANConfigVersionManager.ConvertConfigOfSlave(c.MetaDevice, c.MetaModuleList, CurrentVersion, DestinationVersion, false))
                    {
                        RevertOnFinish = true;
                        return false;
                    }
                }
            }
            catch
            {
                // An exception is not rethrown. It only marks the run for revert, so the method
                // returns false.
                RevertOnFinish = true;
            }
            finally
            {
                // Also runs after the early return above. That return value is already false, and
                // this line makes the cleanup treat the run as a failure.
                success = !RevertOnFinish;
                // The revert task label is shown only when the progress display was actually
                // started.
                if (!success && progress != null)
                    progress.NextTask(Strings.RevertingChanges,-1,string.Empty);
                // Write or revert to projecthandler
                // Deactivate modification flag of temp device
                try
                {
                    // The nested try/finally makes progress.Finish run even when SetObject or
                    // SetVersion throws; such an exception then leaves the method.
                    foreach (RemoteDeviceContainer c in lContainers)
                        c.SetObject(success);

                    // Remember Version
                    if(success)
                        SetVersion(canMasterGuid, DestinationVersion, projectHandle);
                }
                finally
                {
                    if (progress != null)
                        progress.Finish();
                }
            }

            return success;
        }       
        #endregion

        /// <summary>
        /// Looks for a connector to set a config version param at
        /// </summary>
        /// <param name="device">Device to check</param>
        /// <returns>True if a conenctor was found</returns>
        public static bool CheckConfigVersionParam(IDeviceObject device)
        {
            // A null device has no connector and gives false.
            if (device == null)
                return false;

            // True as soon as one CAN_TYPE or REMOTE_DEVICE connector already holds the config
            // version parameter. It checks the same connector types that ReadVersionParam and
            // SetVersion use.
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.HostParameterSet != null)
                {
                    if (connector.ModuleType == CANConstants.CAN_TYPE || connector.ModuleType == CANConstants.REMOTE_DEVICE)
                    {
                        if (connector.HostParameterSet.Contains(CANConstants.CAN_CONFIG_VERSION))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the required version parameter on an object
        /// </summary>
        /// <param name="managerGuid">GUID of object to set required version param at</param>
        /// <param name="Version">version to set</param>
        /// <param name="nProjectHandle">Handle of project</param>
        /// <returns>true if operation was successfull, false if an error occured</returns>
        public static bool SetRequiredVersion(System.Guid managerGuid, System.Version Version, int nProjectHandle)
        {
            // Kept outside the try so that the finally block can still hand the object back after
            // a failure.
            IMetaObject managerToModify = null;
            bool bRet = false;
            try
            {
                // The manager is opened for modification. The finally block passes it to SetObject
                // whenever it is still in modify state, whether or not the parameter was set.
                managerToModify = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, managerGuid);
                bRet = SetRequiredVersion(DeviceObjectHelper.GetDeviceObject(managerToModify), Version);
            }
            catch { }
            finally
            {
                // Runs even when SetRequiredVersion returned false or threw, so the opened object
                // is always released.
                if (managerToModify != null && managerToModify.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(managerToModify, true, null);
            }

            return bRet;
        }
        /// <summary>
        /// Sets the required version param on a devicobject
        /// </summary>
        /// <param name="managerToModify">devicobject to set version at</param>
        /// <param name="Version">version to set</param>
        /// <returns>true if successfull</returns>
        public static bool SetRequiredVersion(IDeviceObject managerToModify, System.Version Version)
        {
            // Writes only to the first CAN_TYPE connector, which is the manager side;
            // remote-device connectors are ignored here, unlike in SetVersion.
            bool bRet = false;
            try
            {
                foreach (IConnector connector in managerToModify.Connectors)
                {
                    if (connector.ModuleType == CANConstants.CAN_TYPE)
                    {
                        uint value = (uint)Version.Revision;
                        value += (uint)(Version.Build << 8);
                        value += (uint)(Version.Minor << 16);
                        value += (uint)(Version.Major << 24);
                        IParameter Param = connector.HostParameterSet.GetParameter(CANConstants.CAN_REQUIREDCONFIG_VERSION);
                        if (Param == null)
                        {
                            // A missing parameter is created as a read-only UDINT, so the packed
                            // value fits its declared type.
                            Param = connector.HostParameterSet.AddParameter(CANConstants.CAN_REQUIREDCONFIG_VERSION, "RequiredConfigVersion", AccessRight.Read, AccessRight.Read, ChannelType.None, "std:UDINT");
                        }
                        // If the parameter could neither be found nor created, the loop stops and
                        // the method returns false.
                        if (Param == null)
                            break;
                        // Stored as decimal text; ReadVersionParam parses it back through the IEC
                        // converter.
                        Param.Value = value.ToString();
                        bRet = true;
                        break;
                    }
                }
            }
            catch { }

            // Any exception, for example a null device or a null parameter set, ends in false.
            return bRet;
        }
        /// <summary>
        /// Sets the version param on an object
        /// </summary>
        /// <param name="deviceGuid">GUID of object to set required version param at</param>
        /// <param name="Version">version to set</param>
        /// <param name="nProjectHandle">Handle of project</param>
        /// <returns>true if operation was successfull, false if an error occured</returns>
        public static bool SetVersion(System.Guid deviceGuid, System.Version Version, int nProjectHandle)
        {
            // Kept outside the try so that the finally block can release the object after a
            // failure.
            IMetaObject deviceToModify = null;
            bool bRet = false;
            try
            {
                // The device is opened for modification here and handed back in the finally block
                // whenever it is still in modify state, even if nothing was written.
                deviceToModify = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, deviceGuid);
                bRet = SetVersion(DeviceObjectHelper.GetDeviceObject(deviceToModify), Version);
            }
            catch { }
            finally
            {
                if (deviceToModify != null && deviceToModify.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(deviceToModify, true, null);
            }

            return bRet;
        }
        /// <summary>
        /// Sets the version param on a devic object
        /// </summary>
        /// <param name="deviceToModify">devicobject to set version at</param>
        /// <param name="Version">version to set</param>
        public static bool SetVersion(IDeviceObject deviceToModify, System.Version Version)
        {
            bool bRet = false;
            try
            {
                foreach (IConnector connector in deviceToModify.Connectors)
                {
                    if (connector.ModuleType == CANConstants.CAN_TYPE || connector.ModuleType == CANConstants.REMOTE_DEVICE)
                    {
                        uint value = (uint)Version.Revision;
                        value += (uint)(Version.Build << 8);
                        value += (uint)(Version.Minor << 16);
                        value += (uint)(Version.Major << 24);
                        IParameter Param = connector.HostParameterSet.GetParameter(CANConstants.CAN_CONFIG_VERSION);
                        if (Param == null)
                        {
                            // A missing parameter is created as a read-only UDINT before the value
                            // is written.
                            Param = connector.HostParameterSet.AddParameter(CANConstants.CAN_CONFIG_VERSION, "ConfigVersion", AccessRight.Read, AccessRight.Read, ChannelType.None, "std:UDINT");
                        }
                        if (Param == null)
                            break;
                        // only download on master
                        bool download = connector.ModuleType == CANConstants.CAN_TYPE;
                        // The download flag can be changed only when the parameter supports
                        // IParameter4. Otherwise the value is still written and the flag is left
                        // as it was.
                        if (Param is IParameter4)
                            (Param as IParameter4).SetDownload(download);
                        Param.Value = value.ToString();
                        bRet = true;
                        break;
                    }
                }
            }
            catch { }

            return bRet;
        }

        #region convert functions

        /// <summary>
        /// Converts config of slave
        /// </summary>
        /// <param name="projectHandle">project to modify</param>
        /// <param name="slaveguid">slave guid to convert</param>
        /// <param name="CurrentVersion">current version of configuration</param>
        /// <param name="DestinationVersion">desired destination version</param>
        /// <param name="bForce">forces overwriting if current version is already converted</param>
        /// <returns>true if conversion was successfull</returns>
        public static bool ConvertConfigOfSlave(int projectHandle, System.Guid slaveguid, System.Version CurrentVersion, System.Version DestinationVersion, bool bForce)
        {
            // Opens a single slave and its modules in a container, converts them, and commits only
            // on success. Otherwise the finally block reverts them with SetObject(false). Any
            // exception gives false.
            RemoteDeviceContainer container = null;
            bool bRet = false;
            try
            {
                container = new RemoteDeviceContainer(projectHandle, slaveguid, true);
                bRet = ConvertConfigOfSlave(container.MetaDevice, container.MetaModuleList, CurrentVersion, DestinationVersion, bForce);
            }
            catch { }
            finally
            {
                if (container != null)
                    container.SetObject(bRet);
            }

            return bRet;
        }

        /// <summary>
        /// Converts config of slave
        /// </summary>
        /// <param name="deviceToModify">Metaobject of device</param>
        /// <param name="lModuleToModify">Metaobjects of modules</param>
        /// <param name="CurrentVersion">current version of configuration</param>
        /// <param name="DestinationVersion">desired destination version</param>
        /// <param name="bForce">forces overwriting if current version is already converted</param>
        /// <returns>true if conversion was successfull</returns>
        public static bool ConvertConfigOfSlave(IMetaObject deviceToModify, List<IMetaObject> lModuleToModify, System.Version CurrentVersion, System.Version DestinationVersion, bool bForce)
        {
            // get CAN slave
            IDeviceObject slave = DeviceObjectHelper.GetDeviceObject(deviceToModify);
            // Converted modules are collected as device objects because the PDO helpers work on
            // device objects, not on meta objects.
            List<IDeviceObject> lModuleToConvert = new List<IDeviceObject>();
            bool bRet = true;

            if (lModuleToModify != null)
            {
                foreach (IMetaObject module in lModuleToModify)
                {
                    lModuleToConvert.Add(DeviceObjectHelper.GetDeviceObject(module));
                }
            }

            if (CurrentVersion == DestinationVersion)
                return true;
            else if (CurrentVersion < DestinationVersion)
            {
                if (CurrentVersion <= new System.Version(3, 5, 1, 0))
                    bRet = UpgradeTo03050100(slave, lModuleToConvert, bForce);
            }
            else
            {
                if (CurrentVersion == new System.Version(3, 5, 1, 0))
                    bRet = DowngradeTo03050000(slave, lModuleToConvert, bForce);
            }

            // The destination version is written on the slave only after a successful step. The
            // result of SetVersion is not checked.
            if (bRet)
            {
                // Remember Version
                SetVersion(slave, DestinationVersion);
            }

            return bRet;
        }

        /// <summary>
        /// Converts custom device slave
        /// </summary>
        /// <param name="deviceToModify">Metaobject of device</param>
        public static void UpdateSlaveConfig(IDeviceObject deviceToModify)
        {
            // Runs the 3.5.1 device adjustments on a single device only when its CAN manager
            // stores a config version above 3.5.0.0. Without a manager nothing changes, and any
            // exception is ignored.
            try
            {
                IDeviceObject Master = CANHelper.GetCanOpenManagerDevice(deviceToModify);
                // requires config version param
                if (Master == null)
                    return;

                // check if 3.5.0.0
                System.Version MasterConfigVersion = GetConfigVersion(Master);
                // config version 3550 convert 
                if (MasterConfigVersion > new System.Version(3, 5, 0, 0))
                    UpdateDeviceConvert03050100(deviceToModify);
            }
            catch { }
        }

        #endregion

        #region version specific conversion

        #region upgrade 

        /// <summary>
        /// Order matters: PDOs first, then SDOs, then the stop-state cleanup, and finally node
        /// guarding and heartbeat downloads are switched off when their times are zero. The result
        /// is true only when every step finished without throwing.
        /// </summary>
        private static bool UpgradeTo03050100(IDeviceObject deviceToModify, List<IDeviceObject> lModulesToModify, bool bForce)
        {
            bool bRet = false;
            try
            {
                IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                // Fetched before the version check. A device without a remote-device connector
                // throws later, and the catch returns false.
                IConnector rdConnector = CANHelper.GetRemoteDeviceConnector(deviceToModify);

                // Always convert existing PDOs - device config version might have changed but the PDOs haven't.
                if (GetConfigVersion(deviceToModify) == new System.Version(3, 5, 1, 0) && bForce == false)
                    return false;

                // Transfer Master PDO Config to Slave paramaters mode
                PDOHelper.ConvertTo03050100(deviceToModify, lModulesToModify);
                // Transfer Master SDO Config to Slave paramaters mode
                SDOHelper.ConvertTo03050100(deviceToModify, new System.Version(3, 5, 0, 0));
                // remove stop states
                CANHelper.OptimizeConfig(deviceToModify);
                // Check Nodeguarding disable
                IParameter4 nodeguardParam = rdConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING) as IParameter4;
                // Both sub-elements must exist. A zero guard time or a zero lifetime factor means
                // guarding is inactive, so the parameter is not downloaded; for example, guard
                // time 100 with factor 0 turns the download off. This step only disables the
                // download and never re-enables it.
                if (nodeguardParam != null && nodeguardParam.SubElements.Contains(CANConstants.CAN_NODEGUARDING_GUARDTIME)
                    && nodeguardParam.SubElements.Contains(CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR))
                {
                    object value;
                    TypeClass typeClass;
                    converter.GetInteger(nodeguardParam.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value, out value, out typeClass);
                    uint guardtime = Convert.ToUInt32(value);
                    converter.GetInteger(nodeguardParam.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value, out value, out typeClass);
                    // Convert.ToUInt16 throws for values above 65535. The catch then returns
                    // false, even though the PDO and SDO steps have already run.
                    ushort lifetfactor = Convert.ToUInt16(value);
                    if (guardtime == 0 || lifetfactor == 0)
                    {
                        // Disable download
                        nodeguardParam.SetDownload(false);
                    }
                }
                // Check HeartbeatProducerTime disable
                nodeguardParam = rdConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME) as IParameter4;
                // A heartbeat producer time of 0 turns off the download of that parameter; any
                // non-zero time leaves the flag unchanged.
                if (nodeguardParam != null)
                {
                    object value;
                    TypeClass typeClass;
                    converter.GetInteger(nodeguardParam.Value, out value, out typeClass);
                    if (Convert.ToUInt16(value) == 0)
                    {
                        nodeguardParam.SetDownload(false);
                    }
                }

                // Reached only after every step above ran without throwing.
                bRet = true;
            }
            catch { }
            return bRet;
        }
        #endregion

        #region downgrade functions

        /// <summary>
        /// Reverses the upgrade. PDOs and SDOs go back to the 3.5.0 layout, and node guarding and
        /// heartbeat are downloaded again whatever their values. No stop-state cleanup runs here.
        /// </summary>
        private static bool DowngradeTo03050000(IDeviceObject deviceToModify, List<IDeviceObject> lModulesToModify, bool bForce)
        {
            bool bRet = false;
            try
            {
                // Always convert existing PDOs - device config version might have changed but the PDOs haven't.
                if (GetConfigVersion(deviceToModify) == new System.Version(3, 5, 0, 0) && bForce == false)
                    return false;

                // Transfer Master PDO Config to Slave paramaters mode
                PDOHelper.ConvertTo03050000(deviceToModify, lModulesToModify);
                // Transfer SDO config to SDO parameters
                SDOHelper.ConvertTo03050000(deviceToModify, new System.Version(3, 5, 1, 0));
                // enable nodeguarding/heartbeat
                IConnector rdConnector = CANHelper.GetRemoteDeviceConnector(deviceToModify);
                // Download is switched back on unconditionally, which undoes the zero-time check
                // of the upgrade.
                IParameter4 nodeguardParam = rdConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING) as IParameter4;
                if (nodeguardParam != null)
                {
                    nodeguardParam.SetDownload(true);
                }
                nodeguardParam = rdConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME) as IParameter4;
                if (nodeguardParam != null)
                {
                    nodeguardParam.SetDownload(true);
                }
                bRet = true;
            }
            catch { }
            return bRet;
        }
        #endregion

        #region device specific

        /// <summary>
        /// Applies the SDO, stop-state and zero-time adjustments of the upgrade to a single device,
        /// without the PDO step and the version check. It returns nothing, writes no version, and
        /// ignores every exception.
        /// </summary>
        private static void UpdateDeviceConvert03050100(IDeviceObject deviceToModify)
        {
            try
            {
                IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                // A device without a remote-device connector throws at the first parameter lookup.
                // The catch then ends the method quietly, after the SDO and stop-state steps have
                // already run.
                IConnector rdConnector = CANHelper.GetRemoteDeviceConnector(deviceToModify);

                // Transfer SDO config to 3.5.1 SDO parameters
                SDOHelper.ConvertTo03050100(deviceToModify, new System.Version(3, 5, 0, 0));
                // remove stop states
                CANHelper.OptimizeConfig(deviceToModify);
                // Check Nodeguarding disable
                IParameter4 nodeguardParam = rdConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING) as IParameter4;
                if (nodeguardParam != null && nodeguardParam.SubElements.Contains(CANConstants.CAN_NODEGUARDING_GUARDTIME)
                    && nodeguardParam.SubElements.Contains(CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR))
                {
                    object value;
                    TypeClass typeClass;
                    // Same rule as in the upgrade: a zero guard time or a zero lifetime factor
                    // turns off the node guarding download.
                    converter.GetInteger(nodeguardParam.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value, out value, out typeClass);
                    uint guardtime = Convert.ToUInt32(value);
                    converter.GetInteger(nodeguardParam.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value, out value, out typeClass);
                    ushort lifetfactor = Convert.ToUInt16(value);
                    if (guardtime == 0 || lifetfactor == 0)
                    {
                        // Disable download
                        nodeguardParam.SetDownload(false);
                    }
                }
                // Check HeartbeatProducerTime disable
                nodeguardParam = rdConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME) as IParameter4;
                if (nodeguardParam != null)
                {
                    object value;
                    TypeClass typeClass;
                    converter.GetInteger(nodeguardParam.Value, out value, out typeClass);
                    // A heartbeat producer time of 0 turns off its download.
                    if (Convert.ToUInt16(value) == 0)
                    {
                        nodeguardParam.SetDownload(false);
                    }
                }
            }
            catch { }
        }
        #endregion

        #endregion
        #endregion
    }

    /// <summary>
    /// Class to manage CANopen customizations
    /// </summary>
    public static class CANopenCustomization
    {
        /// <summary>
        /// Every customization lookup below uses this section name together with one of the keys
        /// that follow.
        /// </summary>
        public const string DEVICEEDITORCANBUSSECTION = "DeviceEditorCANbus";
        public const string AUTOKEEPCONFIGURATION = "AutoKeepConfigurationOnUpdate";
        public const string SUPRESSMESSAGESONUPDATE = "SupressUpdateDeviceMessages";
        public const string PROFILEBASEDAUTOPDOMAPPING = "ProfileBasedAutoPDOMapping";
        public const string SYNCCYCLETIMECHECK = "SyncCycleTimeCheck";


        /// <summary>
        /// Monitors ProfileBasedAutoPDOMapping customizing
        /// </summary>
        public static bool ProfileBasedAutoPDOMapping
        {
            get
            {
                // Any value that is not a boxed bool, including null for a missing key, counts as
                // enabled. Only a stored false turns the mapping off.
                object PropValue = GetCustomizationValue(PROFILEBASEDAUTOPDOMAPPING);
                return (!(PropValue is bool) || (bool)PropValue);
            }
        }

        /// <summary>
        /// Monitors SyncCycleTimeCheck customizing
        /// </summary>
        /// <returns>returns true if option is set</returns>
        public static bool SyncCycleTimeCheck
        {
            get
            {
                // A stored value of any other type is treated the same as a missing key.
                object PropValue = GetCustomizationValue(SYNCCYCLETIMECHECK);
                // default is on
                return (!(PropValue is bool) || (bool)PropValue);
            }
        }

        /// <summary>
        /// Checks customization options if the configuration should automatically be kept when a device has been updated
        /// </summary>
        /// <returns>returns true if option is set</returns>
        public static bool AutoKeepConfigurationOnUpdate
        {
            get
            {
                // A missing key, a failed lookup and a non-bool value all give true.
                object PropValue = GetCustomizationValue(AUTOKEEPCONFIGURATION);
                // default is on
                return (!(PropValue is bool) || (bool)PropValue);
            }
        }

        /// <summary>
        /// Checks customization options if we should expect the OnUpdateDeviceSpecific callback to be supressed
        /// </summary>
        /// <returns>returns true if option is set</returns>
        public static bool SupressMessagesOnUpdate
        {
            // Only a stored boolean true enables this switch. Text such as 'true' or any non-bool
            // value leaves it off.
            get
            {
                object PropValue = GetCustomizationValue(SUPRESSMESSAGESONUPDATE);
                // default is off
                return (PropValue is bool && (bool)PropValue);
            }
        }
       
        /// <summary>
        /// Gets a customization parameter object value
        /// </summary>
        internal static object GetCustomizationValue(string stKey)
        {
            // Returns the raw stored value only when the key exists in the section. A missing key
            // or an exception from the customization service gives null, which each property turns
            // into its own default.
            try
            {
                if (APEnvironment.Engine.OEMCustomization.HasValue(CANopenCustomization.DEVICEEDITORCANBUSSECTION, stKey))
                {
                    return APEnvironment.Engine.OEMCustomization.GetValue(CANopenCustomization.DEVICEEDITORCANBUSSECTION, stKey);
                }
            }
            catch
            {
            }

            return null;
        }
    }
}
