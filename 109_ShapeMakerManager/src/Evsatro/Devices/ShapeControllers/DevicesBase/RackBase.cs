namespace Evsatro.Devices.ShapeControllers.DevicesBase
{
    using System;
    using System.Linq;
    using Evsatro.Devices.DeviceData.DevicesBase;

    /// <summary>
    /// A rack type: modules go into its slots.
    /// </summary>
    public class RackBase : DeviceBase
    {
        /// <summary>
        /// Gets the number of slots of the rack.
        /// </summary>
        public virtual uint Slots
        {
            get { return 1; }
        }

        /// <summary>
        /// Gets the type of this device's data.
        /// </summary>
        public override Type DataType
        {
            get { return typeof(RackDataBase); }
        }

        /// <summary>
        /// Gets the rack data.
        /// </summary>
        public new RackDataBase Data
        {
            get { return base.Data as RackDataBase; }
        }

        /// <summary>
        /// Tells whether the module fits in the slot: the slot is in the rack, and the slots the
        /// module takes from it are in the rack and held by no other module.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="rackSlot">The slot.</param>
        /// <returns>True when the module can go into the slot.</returns>
        public virtual bool CanConnectTo(ModuleBase module, int rackSlot)
        {
            if (module == null || rackSlot < 0 || rackSlot + module.Slots > this.Slots)
            {
                return false;
            }

            if (this.Data == null)
            {
                return true;
            }

            Guid moduleId = module.Data != null ? module.Data.UniqueId : Guid.Empty;

            return !this.Data.GetModules().Any(other => other.UniqueId != moduleId && other.RackSlot >= rackSlot && other.RackSlot < rackSlot + module.Slots);
        }
    }
}
