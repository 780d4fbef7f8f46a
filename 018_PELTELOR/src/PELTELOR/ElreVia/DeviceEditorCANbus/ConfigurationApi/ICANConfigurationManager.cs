/*
 * Declares the configuration API of CANopen devices. It creates SDO and PDO managers for a meta
 * object, sets and reads node ids, and reads or writes node guarding, emergency, heartbeat, time,
 * sync, redundancy and general parameters of a device object. It also raises the same two
 * generation events that ICANNotification declares.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// The public configuration API of CANopen devices (node ids, PDOs, SDOs and the bus parameters).
    /// </summary>
    public interface ICANConfigurationManager
    {
        event EventHandler<AutoPDOMappingGenerationEventArgs> AutoPDOMappingGeneration;
        event EventHandler<ImplicitSDOGenerationEventArgs> ImplicitSDOGeneration;
        /// <summary>
        /// The managers work per meta object, while the Read and Set calls take device objects.
        /// </summary>
        ISDOManager CreateSDOManager(IMetaObject metaObject);
        IPDOManager CreatePDOManager(IMetaObject metaObject);
        /// <summary>
        /// The node id can be set either by device guid or by device object; both overloads return
        /// a bool.
        /// </summary>
        bool SetNodeID(Guid deviceguid, uint uiNodeID);
        bool SetNodeID(IDeviceObject device, uint uiNodeID);
        bool ReadNetworkID(IDeviceObject device, out uint networkId);
        /// <summary>
        /// Unlike most readers, ReadNodeID and ReadGranularity return the value directly instead of
        /// a bool with an out parameter.
        /// </summary>
        uint ReadNodeID(IDeviceObject device);
        uint ReadGranularity(IDeviceObject device);
        bool ReadNodeguardingParameter(IDeviceObject device, out NodeguardingParameter NodeguardingParams);
        bool SetNodeguardingParameter(IDeviceObject deviceToModify, NodeguardingParameter NodeguardingParams);
        bool ReadRedundancyParameter(IDeviceObject device, out RedundancyParameter RedundancyParams);
        bool ReadEmcyParameter(IDeviceObject device, out EmcyParameters emcyParameter);
        bool SetEmcyParameter(IDeviceObject deviceToModify, EmcyParameters emcyParameters);
        bool ReadHeartbeatProducingParameter(IDeviceObject device, out HeartbeatProducingParameter HeartbeatProducingParams);
        /// <summary>
        /// Heartbeat consuming parameters form a list per device, and the setter takes the whole
        /// list.
        /// </summary>
        bool ReadHeartbeatConsumingParameter(IDeviceObject device, out List<HeartbeatConsumingParameter> lHeartbeatConsuming);
        bool SetHeartbeatConsumingParameter(IDeviceObject deviceToModify, List<HeartbeatConsumingParameter> lHeartbeatConsuming);
        bool ReadTimeParameter(IDeviceObject device, out TimeParameters timeParameters);
        bool SetTimeParameter(IDeviceObject deviceToModify, TimeParameters timeParameters);
        bool SetHeartbeatProducerTime(IDeviceObject deviceToModify, uint uiHeartbeatTime);
        bool SetHeartbeatProducerNodeID(IDeviceObject deviceToModify, uint uiNodeID);
        bool SetRedundancyNodeID(IDeviceObject deviceToModify, uint uiNodeID);
        bool SetRedundancyWaitTime(IDeviceObject deviceToModify, uint uiWaitTime);
        bool ReadSyncParameter(IDeviceObject device, out SyncParameters SyncParams);
        bool SetSyncParameter(IDeviceObject deviceToModify, SyncParameters SyncParams);
        bool ReadGeneralParameters(IDeviceObject device, out GeneralParameters GeneralParams);
        bool ReadModuleMappings(IDeviceObject module, bool bReceivePDOs, out List<PDOMapping> lMappings);
    }
}
