/*
 * Wraps a CableBase for the shape makers, exposing its endpoint device ids and ports and passing
 * connect and disconnect calls through to the cable.
 */
using DevicesShapeMakers.Wrappers;
using System;
using Evsatro.Devices.DeviceData.DevicesBase;
using Evsatro.Devices.ShapeControllers.DevicesBase;

namespace ShapeMakerManager.Wrappers.Base
{
    internal class CableBaseWrapper : DeviceBaseWrapper, ICableBaseWrapper
    {
        public CableBaseWrapper(CableBase cableBase) : base(cableBase)
        {
        }

        public new CableBase DeviceBase => (CableBase) base.DeviceBase;
        public new CableDataBase Data => (CableDataBase) base.Data;

        /// <summary>
        /// These four read Data with ?., so a cable without data reports Guid.Empty and port 0.
        /// </summary>
        public Guid FromDeviceGuid => Data?.FromDeviceGuid ?? Guid.Empty;
        
        public Guid ToDeviceGuid => Data?.ToDeviceGuid ?? Guid.Empty;

        public byte FromDevicePort => Data?.FromDevicePort ?? 0;

        public byte ToDevicePort => Data?.ToDevicePort ?? 0;

        public void Connect(bool isConnectTo, IDeviceBaseWrapper deviceWrapper, byte modulePortNum)
        {
            // The other wrapper must be a DeviceBaseWrapper; any other IDeviceBaseWrapper fails
            // the cast.
            var deviceBase = ((DeviceBaseWrapper) deviceWrapper).DeviceBase;
            DeviceBase.Connect(isConnectTo, deviceBase, modulePortNum);
        }

        public void Disconnect(bool isDisconnectoTo)
        {
            DeviceBase.Disconnect(isDisconnectoTo);
        }
    }
}
