/*
 * Wraps a ModuleBase, adding slot, rack placement, order number, border color and connector
 * queries taken from the module and its ModuleData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DevicesShapeMakers.Wrappers;
using Evsatro.Devices.DeviceData.DevicesBase;
using Evsatro.Devices.ShapeControllers.DevicesBase;

namespace ShapeMakerManager.Wrappers.Base
{
    internal class ModuleBaseWrapper : DeviceBaseWrapper, IModuleBaseWrapper
    {
        public ModuleBaseWrapper(ModuleBase moduleBase) : base(moduleBase)
        {
        }

        public new ModuleBase DeviceBase => (ModuleBase) base.DeviceBase;

        public uint Slots => DeviceBase.Slots;

        public ModuleDataBase ModuleData => DeviceBase.ModuleData;

        /// <summary>
        /// Rack members use ?. on ModuleData and Rack: with either missing, HasRack is false, rack
        /// number and slot are 0 and the rack id is Guid.Empty.
        /// </summary>
        public bool HasRack => ModuleData?.Rack != null;

        public int RackNumber => ModuleData?.RackNum ?? 0;

        public int RackSlot => ModuleData?.RackSlot ?? 0;

        public string OrderNumber => DeviceBase.OrderNumber;

        public Guid RackUniqueId => ModuleData?.Rack?.UniqueId ?? Guid.Empty;

        public Color GetBorderColor()
        {
            return DeviceBase.GetBorderColor();
        }

        /// <summary>
        /// Connectors come from the module as tuples of name, order and connector type.
        /// </summary>
        public IEnumerable<(string Name, byte Order, byte ConnectorType)> GetConnectors()
        {
            return DeviceBase.GetConnectors();
        }

        public bool IsIoModule()
        {
            return DeviceBase.IsIoModule();
        }
    }
}
