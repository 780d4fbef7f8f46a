/*
 * Two static registries keyed by a device's meta object GUID, letting the standard editor and the
 * safety editor of the same device find each other.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    public static class Exchange
    {
        public static Dictionary<Guid, CANBusLocalDeviceEditor> dtUnsafeEditorByGuid { get; } = new Dictionary<Guid, CANBusLocalDeviceEditor>();

        public static Dictionary<Guid, CANopenSafetySlaveDeviceEditor> dtSafeEditorByGuid { get; } = new Dictionary<Guid, CANopenSafetySlaveDeviceEditor>();
    }
}
