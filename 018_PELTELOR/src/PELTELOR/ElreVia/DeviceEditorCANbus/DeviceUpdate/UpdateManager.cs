/*
 * Carries a CANopen remote device's configuration through a device update. StartUpdateParameters
 * snapshots the state before the update, decides whether PDO settings are kept, and files the
 * snapshot under the device's project handle and object GUID. While parameters are merged,
 * MergeParameter and AddParameter read that decision and the snapshot held in
 * _currentUpdateContext, which EndUpdateParameters clears. When the device manager raises
 * DeviceUpdated, OnDeviceUpdated takes the stored snapshot back out. It then prunes host
 * parameters, rebuilds the PDO mappings and merges the old SDO list into the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.CANopenCommon.Extensions;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.DeviceUpdate
{
    public class UpdateManagerDeviceContext
    {
        public Version CurrentConfigVersion { get; set; }

        public Version DestinationConfigVersion { get; set; }
    }

    /// <summary>
    /// Snapshot written by StartUpdateParameters and used once by OnDeviceUpdated. SDO keys in its
    /// sets are (index &lt;&lt; 16) + subindex, so 0x2000 subindex 3 is stored as 0x20000003.
    /// </summary>
    class UpdateRemoteDeviceContext
    {
        public SupportedFunctions SupportedFunctionsBeforeUpdate { get; set; } = new SupportedFunctions();

        public List<ODObject> SdoListBeforeUpdate { get; set; } = new List<ODObject>();

        /// <summary>
        /// Sdos with default value has been modified
        /// </summary>
        public HashSet<UInt32> CreateAllSDOsValueChanged { get; set; } = new HashSet<UInt32>();

        /// <summary>
        /// Communication indices of the PDOs that were supported before the update, from both
        /// directions; AddParameter uses them to turn away writable PDO parameters.
        /// </summary>
        public List<UInt32> PreviousEDSPDOs { get; set; } = new List<UInt32>();
    }

    [TypeGuid("{D171EE5B-8E0A-4E11-9C70-CDB688DADE16}")]
    public class UpdateRemoteDeviceParameterFactory : IUpdateDeviceParametersFactory
    {
        /// <summary>
        /// Devices, keyed by project handle and object GUID, for which AskUserForKeepSettings asks
        /// about differing IDs even when keeping is automatic; StartUpdateParameters removes the
        /// entry whether it succeeds or not.
        /// </summary>
        internal static HashSet<Tuple<int, Guid>> DeviceIdMismatch { get; } = new HashSet<Tuple<int, Guid>>();

        private UpdateRemoteDeviceContext _currentUpdateContext;

        /// <summary>
        /// Snapshots waiting for their DeviceUpdated event, one per device; Dictionary.Add in
        /// StartUpdateParameters throws if that device still has one pending.
        /// </summary>
        private readonly Dictionary<Tuple<int, Guid>,UpdateRemoteDeviceContext> _updateContexts = new Dictionary<Tuple<int, Guid>, UpdateRemoteDeviceContext>();

        private bool _bKeepSettings = true;

        public UpdateRemoteDeviceParameterFactory()
        {
            // The handler stays subscribed for the factory's lifetime, so it sees every device
            // update and ignores those without a snapshot.
            APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;
        }

        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            IMetaObject deviceToModify = null;
            bool bChangesExist = true;

            try
            {
                UpdateRemoteDeviceContext updateContext;
                // Only devices prepared by StartUpdateParameters have a snapshot; any other update
                // returns before an object is opened for modification.
                if (!_updateContexts.TryGetValue(new Tuple<int, Guid>(e.ProjectHandle, e.ObjectGuid), out updateContext))
                {
                    return;
                }

                // Removing the entry first makes each snapshot single-use, even if a later step
                // throws.
                _updateContexts.Remove(new Tuple<int, Guid>(e.ProjectHandle, e.ObjectGuid));
                deviceToModify = APEnvironment.ObjectMgr.GetObjectToModify(e.ProjectHandle, e.ObjectGuid);

                var deviceObject = deviceToModify.GetDeviceObject();
                var connector = deviceObject.GetRemoteDeviceConnector();
                var currentSupportedFunctions = deviceObject.GetSupportedFunctions();
                // A host parameter is dropped only when the function was supported before, is not
                // supported now, and the parameter exists; the heartbeat check below follows the
                // same rule.
                if (updateContext.SupportedFunctionsBeforeUpdate.bNodeguarding && 
                    !currentSupportedFunctions.bNodeguarding && 
                    connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
                {
                    connector.HostParameterSet.RemoveParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
                }

                if (updateContext.SupportedFunctionsBeforeUpdate.bHeartbeatProducing && 
                    !currentSupportedFunctions.bHeartbeatProducing && 
                    connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
                {
                    connector.HostParameterSet.RemoveParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME);
                }

                CANConfigVersionManager.UpdateSlaveConfig(deviceObject);

                var edsHelper = new EDSFileHelper(deviceToModify);
                UpdatePDOConfiguration(deviceObject,edsHelper);
                if (deviceToModify.GetCANopenDeviceType() == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE)
                {
                    CANopenSafetyEvents.OnSafetyDeviceUpdated(deviceToModify);
                }
                
                UpdateSDOList(updateContext, deviceObject, edsHelper);
            }
            catch
            {
                bChangesExist = false;
            }
            finally
            {
                // deviceToModify is still null if GetObjectToModify was never reached. After a
                // caught failure, the object is handed back with bChangesExist false.
                if (deviceToModify != null && deviceToModify.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(deviceToModify, bChangesExist);
                }
            }
        }

        public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            return connector.ModuleType == CANConstants.REMOTE_DEVICE;
        }

        /// <summary>
        /// Channel parameters return false untouched. The three listed IDs take over the new value,
        /// default and access right and also return false; all other IDs return true.
        /// </summary>
        public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
        {
            if (oldparam.ChannelType != ChannelType.None)
            {
                return false;
            }

            switch (oldparam.Id)
            {
                case 0x11010010L:
                case 0x11010020L:
                case 0x11010030L:
                    oldparam.Value = newparam.Value;
                    if (oldparam is IDataElement8)
                    {
                        var dataElement = oldparam as IDataElement8;
                        var accessright = newparam.GetAccessRight(false);
                        dataElement.SetDefaultValue(newparam.DefaultValue);

                        // The download flag is copied only when the new access right is Read; the
                        // access right itself is set afterwards.
                        if (oldparam is IParameter4 && accessright == AccessRight.Read)
                        {
                            (oldparam as IParameter4).SetDownload(newparam.Download);
                        }

                        dataElement.SetAccessRight(false, accessright);
                    }

                    return false;
            }

            return true;
        }

        /// <summary>
        /// Needs _currentUpdateContext from StartUpdateParameters. With settings kept, a writable
        /// PDO parameter returns false when its communication index was supported before the
        /// update; everything else returns true.
        /// </summary>
        public bool AddParameter(IParameterSet paramset, IParameter newparam)
        {
            if(_bKeepSettings && PDOHelper.IsPdoParameter(newparam))
            {
                if (newparam.IsWritable())
                {
                    return !(_currentUpdateContext.PreviousEDSPDOs?.Contains((UInt32)(PDOHelper.GetPDOCommunicationIndex(newparam))) ?? false);
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Must run before parameter merging and before the DeviceUpdated event for the same
        /// device. The SDO snapshot is a new list built from the helper's list before EraseSDOs
        /// runs.
        /// </summary>
        public void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            try
            {
                var edsHelper = new EDSFileHelper(deviceObject.MetaObject);
                var sdoHelper = new SDOHelper(deviceObject, true, true, true, edsHelper);
                CANConfigurationManager.Instance.ReadGeneralParameters(deviceObject, out var generalParameter);
                _currentUpdateContext = new UpdateRemoteDeviceContext
                {
                    SupportedFunctionsBeforeUpdate = deviceObject.GetSupportedFunctions(),
                    SdoListBeforeUpdate = new List<ODObject>(sdoHelper.SDOList)
                };

                if (generalParameter.bCreateAllSDOs)
                {
                    // Records the keys of create-all SDOs whose values were edited, such as
                    // 0x20000001 for index 0x2000 subindex 1; UpdateCreateAllSdos keeps those
                    // values while the data type stays the same.
                    sdoHelper.GetChangedCreateAllSdoList().ForEach(sdo => { _currentUpdateContext.CreateAllSDOsValueChanged.Add((sdo.uiIndex << 16) + sdo.usSubIndex); });
                }

                sdoHelper.EraseSDOs(false, null);

                // Bit channel creation is copied from the CANopen manager device when that device
                // has it switched on; it is never switched off here.
                if (deviceObject.GetCanOpenManagerDevice() is IDeviceObject11 device  && 
                    device.CreateBitChannels && 
                    deviceObject is IDeviceObject11 deviceObject11)
                {
                    deviceObject11.CreateBitChannels = true;
                }

                // A force-PDO-update flag overrides any keep choice, so the user is asked only
                // when the flag is absent or false.
                _bKeepSettings = !IsForcePdoUpdateEnabled(deviceObject);

                if (_bKeepSettings)
                {
                    _bKeepSettings = AskUserForKeepSettings(deviceObject);
                }

                if (!_bKeepSettings)
                {
                    // Discarding removes all PDO parameters from the connector. Keeping records
                    // the old supported PDO list, which AddParameter reads.
                    RemovePdoParameters(connector);
                }
                else
                {
                    LoadSupportedPdoList(deviceObject, edsHelper);
                }

                _updateContexts.Add(new Tuple<int, Guid>(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid), _currentUpdateContext);
            }
            finally
            {
                // Runs even when preparation throws, and only after AskUserForKeepSettings has
                // read the mismatch flag, so the flag affects a single update.
                DeviceIdMismatch.Remove(new Tuple<int, Guid>(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid));
            }
        }
        
        /// <summary>
        /// Defaults to keeping. Without auto-keep or suppression the user is always prompted,
        /// default Yes. Otherwise a device with an ID mismatch gets a prompt, or with messages
        /// suppressed its settings are discarded; any other device keeps them.
        /// </summary>
        private static bool AskUserForKeepSettings(IDeviceObject deviceObject)
        {
            var keepSettings = true;
            
            if (!CANopenCustomization.AutoKeepConfigurationOnUpdate && !CANopenCustomization.SupressMessagesOnUpdate)
            {
                keepSettings = APEnvironment.MessageService.Prompt(string.Format(Strings.UpdateQueryKeepSettings, deviceObject.MetaObject.Name), PromptChoice.YesNo, PromptResult.Yes,
                                                                   MessageKeys.UpdateQueryKeepSettings) == PromptResult.Yes;
            }
            else if (DeviceIdMismatch.Contains(new Tuple<int, Guid>(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid)))
            {
                keepSettings = (!CANopenCustomization.SupressMessagesOnUpdate &&
                                APEnvironment.MessageService.Prompt(string.Format(Strings.UpdateQueryDifferentIDs, deviceObject.MetaObject.Name), PromptChoice.YesNo, PromptResult.Yes,
                                                                    MessageKeys.UpdateQueryDifferentIDs) == PromptResult.Yes);
            }

            return keepSettings;
        }
        
        /// <summary>
        /// Builds a fresh device from the same identification, so the flag is read from a newly
        /// created device rather than from values stored on the edited one; any exception counts as
        /// not forced.
        /// </summary>
        private bool IsForcePdoUpdateEnabled(IDeviceObject deviceObject)
        {
            try
            {
                var dummyDevice = CreateDevice(deviceObject);

                foreach (IConnector ctor in dummyDevice.Connectors)
                {
                    IParameter forcePdoParameter = ctor.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_UPDATE_FORCE_PDO_UPDATE) as IParameter;
                    // The value must parse as a boolean and be true; the first connector with such
                    // a value returns true.
                    if (forcePdoParameter != null && bool.TryParse(forcePdoParameter.Value, out var bForceUpdate) && bForceUpdate)
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        private void RemovePdoParameters(IConnector connector)
        {
            // The index advances only when nothing was removed, because a removal shifts the
            // following parameters down one slot.
            for (var i = 0; i < connector.HostParameterSet.Count;)
            {
                IParameter parameter = connector.HostParameterSet[i] as IParameter;
                if (parameter != null && PDOHelper.IsPdoParameter(parameter))
                    connector.HostParameterSet.RemoveParameter(parameter.Id);
                else
                    i++;
            }
        }

        /// <summary>
        /// Module identifications pass their module ID and type "1"; others pass an empty ID and
        /// "0". The last argument is always an empty GUID.
        /// </summary>
        private static IDeviceObject CreateDevice(IDeviceObject deviceObject)
        {
            var factory = APEnvironment.CreateDeviceObjectFactory();
            var deviceIdentification = deviceObject.DeviceIdentification;
            var muid = Guid.Empty;
            var ph = deviceObject.MetaObject.ProjectHandle;
            var strModuleId = string.Empty;
            var strModuleType = "0";
            if (deviceIdentification is IModuleIdentification moduleIdentification)
            {
                strModuleId = moduleIdentification.ModuleId;
                strModuleType = "1";
            }

            return (IDeviceObject)factory.Create(new string[] { deviceIdentification.Type.ToString(), deviceIdentification.Id, deviceIdentification.Version, strModuleId, strModuleType, ph.ToString(), muid.ToString() });
        }
    
        /// <summary>
        /// Joins the helper lists for both directions, false first and then true: the second is
        /// appended to the first, or used alone when the first is null.
        /// </summary>
        private void LoadSupportedPdoList(IDeviceObject device, EDSFileHelper edsHelper)
        {
            var pdoHelper = new PDOHelper(false, device, edsHelper);
            pdoHelper.LoadSupportedPDOs();
            _currentUpdateContext.PreviousEDSPDOs = pdoHelper.SupportedPDOs;
            
            pdoHelper = new PDOHelper(true, device, edsHelper);
            pdoHelper.LoadSupportedPDOs();
            if (pdoHelper.SupportedPDOs != null)
            {
                if (_currentUpdateContext.PreviousEDSPDOs != null)
                {
                    _currentUpdateContext.PreviousEDSPDOs.AddRange(pdoHelper.SupportedPDOs);    
                }
                else
                {
                    _currentUpdateContext.PreviousEDSPDOs = pdoHelper.SupportedPDOs;
                }
            }
        }

        private static void UpdatePDOConfiguration(IDeviceObject device, EDSFileHelper edsHelper)
        {
            var connector = device.GetRemoteDeviceConnector();
            var rpdos = new PDOHelper(true, device, edsHelper);
            rpdos.LoadPDOFromConfig();
            rpdos.CreateIOMapping(connector);
            rpdos.SaveToConfig(connector);

            var tpdos = new PDOHelper(false, device, edsHelper);
            tpdos.LoadPDOFromConfig();
            tpdos.CreateIOMapping(connector);
            tpdos.SaveToConfig(connector);
        }
        
        /// <summary>
        /// Merges the pre-update snapshot with the SDO list the helper reads now. SDODSP301 entries
        /// are taken from the current list and placed first. Old EDS entries stay, and other
        /// current entries are appended unless an old EDS entry has the same index and subindex. If
        /// merging throws, GenerateAndSaveSDOs still runs on whatever list the helper then holds.
        /// </summary>
        private void UpdateSDOList(UpdateRemoteDeviceContext context, IDeviceObject device, EDSFileHelper edsHelper)
        {
            SDOHelper sdoHelper = new SDOHelper(device, true, false, true, new EDSFileHelper(device.MetaObject));
            try
            {
                var oldsdolist = sdoHelper.SDOList;
                // From here on the helper's list is the snapshot, or an empty list if the snapshot
                // is null; the current list survives only in oldsdolist.
                sdoHelper.SDOList = context.SdoListBeforeUpdate ?? new List<ODObject>();
               
                var sdolist = sdoHelper.SDOList.Where(sdo => sdo.eSDOType == SDOType.SDODSP301).ToList();
                sdoHelper.RemoveSdos(sdolist);
                // The list is cleared and reused below to collect the current DSP301 entries.
                sdolist.Clear();


                var sdoConfigured = new HashSet<UInt32>();
                foreach (var sdo in sdoHelper.SDOList.Where(sdo => sdo.eSDOType == SDOType.SDOEDS))
                {
                    sdoConfigured.Add((sdo.uiIndex << 16) + sdo.usSubIndex);
                }

                foreach (var sdo in oldsdolist)
                {
                    if (sdo.eSDOType == SDOType.SDODSP301)
                    {
                        sdolist.Add(sdo);
                    }
                    else if (!sdoConfigured.Contains((sdo.uiIndex << 16) + sdo.usSubIndex))
                    {
                        sdoHelper.SDOList.Add(sdo);
                    }
                }

                // Inserting at index 0 puts the DSP301 entries ahead of all others, in their
                // current order.
                sdoHelper.SDOList.InsertRange(0, sdolist);

                var manager = new CANConfigurationManager();
                manager.ReadGeneralParameters(device, out var generalParameter);   
                if (generalParameter.bCreateAllSDOs)
                {
                    UpdateCreateAllSdos(context, sdoHelper, edsHelper);
                }
            }
            catch
            {
                // ok no sdo update
            }

            sdoHelper.GenerateAndSaveSDOs();
        }

        /// <summary>
        /// Reconciles create-all SDOs with the object directory of the new description. Entries
        /// missing there are removed; kept ones take the new name. Their type and value are reset
        /// unless the value was edited and the type is unchanged. Example: an edited 0x2000
        /// subindex 1 keeps its value while the type stays the same, and takes the new default if
        /// the type changes.
        /// </summary>
        private void UpdateCreateAllSdos(UpdateRemoteDeviceContext context, SDOHelper sdoHelper, EDSFileHelper edsHelper)
        {
            var od = edsHelper.CreateObjectDirectory();
            var createAllSdos = SDOHelper.GetCreateAllSDOList(od);

            var sdosToDelete = new List<ODObject>();
            var createAllSdoSet = new HashSet<UInt32>();
            foreach (var createAllSdo in createAllSdos)
            {
                createAllSdoSet.Add((createAllSdo.uiIndex << 16) + createAllSdo.usSubIndex);
            }

            foreach (var sdo in sdoHelper.SDOList)
            {
                if (sdo.eSDOType != SDOType.SDOCreateAll)
                {
                    continue;
                }

                if (!createAllSdoSet.Contains((sdo.uiIndex << 16) + sdo.usSubIndex))
                {
                    sdosToDelete.Add(sdo);
                }
                else
                {
                    var createAllSdo = od.GetObject((int)sdo.uiIndex, (Byte)sdo.usSubIndex);
                    if (createAllSdo != null)
                    {
                        sdo.sName = createAllSdo.sName;
                        if ((createAllSdo.eDataType != sdo.eDataType) || !context.CreateAllSDOsValueChanged.Contains((sdo.uiIndex << 16) + sdo.usSubIndex))
                        {
                            sdo.eDataType = createAllSdo.eDataType;
                            sdo.sValue = createAllSdo.sValue;
                        }
                    }
                }
            }

            //add new createAllSDOs to the list
            sdoHelper.SDOList.AddRange(createAllSdos.Where(sdo => !sdoHelper.SDOList.Exists(sdo2 => (sdo2.uiIndex == sdo.uiIndex && sdo2.usSubIndex == sdo.usSubIndex))));

            // Deleted entries are exactly those missing from the new directory, so none of them
            // shares a key with an entry appended above.
            sdoHelper.RemoveSdos(sdosToDelete);
        }
        
        /// <summary>
        /// Clears only the shared context; the snapshot stays in _updateContexts until
        /// DeviceUpdated fires for that device.
        /// </summary>
        public void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            _currentUpdateContext = null;
        }
    }
}
