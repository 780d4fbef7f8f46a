/*
 * Rack wrapper contract with slot count, rack number, a slot-aware connection check and the Guids
 * of its modules.
 */
using System;
using System.Collections.Generic;
using Nevron.Diagram;

namespace DevicesShapeMakers.Wrappers
{
    public interface IRackBaseWrapper : IDeviceBaseWrapper
    {
        uint Slots { get; }

        int Number { get; }

        bool CanConnectTo(IDeviceBaseWrapper deviceWrapper, int rackSlot);

        IEnumerable<Guid> GetModuleGuids();
    }
}
