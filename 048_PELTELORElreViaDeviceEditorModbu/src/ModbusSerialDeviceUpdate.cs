/*
 * Clears and rebuilds the parameters of a Modbus serial slave child connector while its device is
 * updated. StartUpdateParameters removes every host parameter if the stored device's type differs
 * from the incoming one, and it records the connector's config version. EndUpdateParameters must
 * follow it, because it compares that recorded version with the new one. When the version moves
 * from below ConfigVersion3510 to at or above it, an entry is queued and the DeviceUpdated event
 * is hooked. OnDeviceUpdated later runs the queued entries for that device, rebuilding input and
 * output channel parameters from the old per-register ones.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave
{
    #region ModbusSerialParentUpdate
    [TypeGuid("{822E7FD6-1932-4B33-8BA9-8EB4E79EAA23}")]
    internal class ModbusSerialDeviceUpdate : IUpdateDeviceParametersFactory
    {
        #region update handling
        /// <summary>
        /// Work queued by EndUpdateParameters and used by OnDeviceUpdated: connectorID picks the
        /// connector inside the device, and updateChannelIO selects the channel rebuild.
        /// </summary>
        class PendingConnectorUpdate
        {
            internal int projectHandle;
            internal Guid objectGuid;
            internal int connectorID;
            internal bool updateChannelIO;

            /// <summary>
            /// Matches on project handle and object GUID only, so one device event picks up every
            /// queued entry for that device, whatever its connector ID.
            /// </summary>
            internal bool Match(PendingConnectorUpdate other)
            {
                return this.projectHandle == other.projectHandle && this.objectGuid == other.objectGuid;
            }
        }

        /// <summary>
        /// EndUpdateParameters appends to this list, and OnDeviceUpdated removes each entry after
        /// running it, whether it succeeded or not.
        /// </summary>
        readonly List<PendingConnectorUpdate> pendingUpdates = new List<PendingConnectorUpdate>();
        #endregion

        #region IUpdateDeviceParametersFactory Members
        public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            return (connector.ModuleType == ModbusSerialSlaveEditorFactory.MODULE_TYPE)
                && (connector.ConnectorRole == ConnectorRole.Child);
        }

        /// <summary>
        /// Config version captured in StartUpdateParameters and read in EndUpdateParameters;
        /// because there is a single field, the calls must come in pairs for one connector at a
        /// time.
        /// </summary>
        uint configVersion;

        public void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector.ModuleType == ModbusSerialSlaveEditorFactory.MODULE_TYPE)
            {
                // The stored object still holds the device as it was before this update, so its
                // type can be compared with the incoming one.
                IDeviceObject prevDevice = APEnvironment.ObjectMgr.GetObjectToRead(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid)?.Object as IDeviceObject;
                if (prevDevice != null && prevDevice.DeviceIdentification.Type != deviceObject.DeviceIdentification.Type)
                {
                    // clear all parameters - new slave device (or version) is chosen !
                    for (int i = 0; i < connector.HostParameterSet.Count; )
                    {
                        // i never advances, so each pass removes the current first parameter until
                        // RemoveParameter has emptied the set.
                        IParameter parameter = connector.HostParameterSet[i] as IParameter;
                        connector.HostParameterSet.RemoveParameter(parameter.Id);
                    }
                }
            }

            this.configVersion = ModbusSerialSlaveModel.GetConfigVersion(connector);
        }

        /// <summary>
        /// Makes sure the DeviceUpdated handler is added only once for this instance, however many
        /// entries are queued.
        /// </summary>
        bool _attachedToDeviceMgr;

        public void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            PendingConnectorUpdate update = new PendingConnectorUpdate();
            update.objectGuid = deviceObject.MetaObject.ObjectGuid;
            update.projectHandle = deviceObject.MetaObject.ProjectHandle;
            update.connectorID = connector.ConnectorId;
            // Queues work only on an upgrade across ConfigVersion3510, for example a recorded
            // version below it and a new version at or above it.
            if (this.configVersion < ModbusSerialSlaveModel.ConfigVersion3510)
            {
                if (ModbusSerialSlaveModel.GetConfigVersion(connector) >= ModbusSerialSlaveModel.ConfigVersion3510)
                {
                    update.updateChannelIO = true;
                    pendingUpdates.Add(update);
                    if (!_attachedToDeviceMgr)
                    {
                        APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;
                        _attachedToDeviceMgr = true;
                    }
                }
            }
        }

        public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
        {
            return true;
        }

        public bool AddParameter(IParameterSet paramset, IParameter newparam)
        {
            return true;
        }
        #endregion

        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            PendingConnectorUpdate tmp = new PendingConnectorUpdate();
            tmp.projectHandle = e.ProjectHandle;
            tmp.objectGuid = e.ObjectGuid;

            // FindAll returns a new list, so removing entries from pendingUpdates inside this loop
            // does not disturb the iteration.
            foreach (PendingConnectorUpdate update in pendingUpdates.FindAll(tmp.Match))
            {
                // A failure is reported through the message service and does not stop the
                // remaining entries.
                try
                {
                    PerformPendingUpdate(update);
                }
                catch (Exception)
                {
                    APEnvironment.MessageService.Error("Failed to perform update of Modbus Device !", "ModbusDevice.ErrorUpdate");
                }
                pendingUpdates.Remove(update);
            }
        }

        /// <summary>
        /// Opens the device for modification and rebuilds the channel IO of the connector whose ID
        /// was queued. The finally block hands the object back with bSuccess, which stays false if
        /// no connector carries that ID.
        /// </summary>
        private void PerformPendingUpdate(PendingConnectorUpdate update)
        {
            PELTELOR.ElreVia.Core.Objects.IMetaObject meta = null;
            bool bSuccess = false;
            try
            {
                meta = APEnvironment.ObjectMgr.GetObjectToModify(update.projectHandle, update.objectGuid);
                if (meta != null && meta.IsToModify)
                {
                    IDeviceObject device = meta.Object as IDeviceObject;
                    foreach (IConnector connector in device.Connectors)
                    {
                        if (connector.ConnectorId == update.connectorID)
                        {
                            if (update.updateChannelIO)
                                UpdateChannelIO(connector);
                            bSuccess = true;

                        }
                    }
                }
            }
            finally
            {
                if (meta != null && meta.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(meta, bSuccess);
            }
        }

        /// <summary>
        /// Order matters: GetRegisterMapping reads and removes the old per-register parameters
        /// before the new parameter is created, and the captured mappings are then applied to it.
        /// Inputs use IDs from 1000 and outputs from 2000.
        /// </summary>
        private void UpdateChannelIO(IConnector con)
        {
            ModbusSerialSlaveModel dataModel = new ModbusSerialSlaveModel();
            dataModel.LoadData(con);

            IParameterSet2 ps = con.HostParameterSet as IParameterSet2;

            RegisterIOMapping inputMapping = GetRegisterMapping(con, 1000, dataModel.InputAssemblySize);
            IParameter oType = IOParameterUtil2.CreateInputParameter(dataModel.InputAssemblySize, ps, false);
            IOParameterUtil2.ApplyMapping(oType, ps, inputMapping);

            RegisterIOMapping outputMapping = GetRegisterMapping(con, 2000, dataModel.OutputAssemblySize);
            IParameter oOutType = IOParameterUtil2.CreateOutputParameter(dataModel.OutputAssemblySize, ps);
            IOParameterUtil2.ApplyMapping(oOutType, ps, outputMapping);
        }

        /// <summary>
        /// Collects IO mappings and descriptions for length parameters with consecutive IDs from
        /// start, plus 16 sub-elements each, and removes each parameter it finds. For example,
        /// start 1000 and length 3 read IDs 1000 to 1002; a missing ID leaves null entries in its
        /// row.
        /// </summary>
        private RegisterIOMapping GetRegisterMapping(IConnector con, int start, int length)
        {
            RegisterIOMapping result = new RegisterIOMapping();
            result.registerCount = length;
            result.registerMapping = new ElreVia.DeviceObject.IIoMapping[result.registerCount];
            result.bitMapping = new ElreVia.DeviceObject.IIoMapping[result.registerCount, 16];
            result.registerDesc = new string[result.registerCount];
            result.bitDesc = new string[result.registerCount, 16];

            for(int i = 0; i < result.registerCount; ++i)
            {
                IParameter param = con.HostParameterSet.GetParameter(start + i);
                if (param != null)
                {
                    result.registerMapping[i] = param.IoMapping;
                    result.registerDesc[i] = param.Description;
                    for(int j = 0; j < 16; ++j)
                    {
                        result.bitMapping[i, j] = param.SubElements[j].IoMapping;
                        result.bitDesc[i, j] = param.SubElements[j].Description;
                    }
                    con.HostParameterSet.RemoveParameter(start + i);
                }
            }
            return result;
        }
    }
    #endregion

}
