/*
 * Wraps a RackBase, adding slot count, rack number, a slot-specific connection check and the ids
 * of modules in the rack.
 */
using System;
using System.Collections.Generic;
using DevicesShapeMakers.Wrappers;
using Evsatro.Devices.ShapeControllers.DevicesBase;

namespace ShapeMakerManager.Wrappers.Base
{
    internal class RackBaseWrapper : DeviceBaseWrapper, IRackBaseWrapper
    {
        public RackBaseWrapper(RackBase rackBase) : base(rackBase)
        {
        }

        public new RackBase DeviceBase => (RackBase) base.DeviceBase;

        public uint Slots => DeviceBase.Slots;

        public int Number => DeviceBase.Data.Number;

        public bool CanConnectTo(IDeviceBaseWrapper deviceWrapper, int rackSlot)
        {
            // Only module wrappers can go into a rack slot; anything else, null included, gives
            // false without asking the rack.
            if (!(deviceWrapper is ModuleBaseWrapper moduleWrapper)) return false;
            var moduleBase = moduleWrapper.DeviceBase;
            return DeviceBase.CanConnectTo(moduleBase, rackSlot);
        }

        public IEnumerable<Guid> GetModuleGuids()
        {
            // Iterator body: runs on enumeration, yielding nothing when the rack has no data.
            var rackData = DeviceBase.Data;

            if (rackData == null)
                yield break;

            foreach (var menuleData in rackData.GetModules())
                yield return menuleData.UniqueId;
        }
    }
}
