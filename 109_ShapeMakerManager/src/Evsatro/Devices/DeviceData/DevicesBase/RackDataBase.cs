namespace Evsatro.Devices.DeviceData.DevicesBase
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The data of a rack: its number and the modules in its slots.
    /// </summary>
    [Serializable]
    public class RackDataBase : DeviceDataBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RackDataBase"/> class.
        /// </summary>
        public RackDataBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RackDataBase"/> class.
        /// </summary>
        /// <param name="uniqueId">Device unique id</param>
        /// <param name="configuration">Configuration class this device belongs to</param>
        public RackDataBase(Guid uniqueId, Configuration configuration) :
            base(uniqueId, configuration)
        {
        }

        /// <summary>
        /// Gets or sets the rack number.
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Gets or sets the number of slots of the rack.
        /// </summary>
        public uint TotalSlots { get; set; }

        /// <summary>
        /// Gets a value indicating whether a module of the configuration sits in this rack.
        /// </summary>
        public bool HasConnectedDevices
        {
            get { return this.GetModules().Any(); }
        }

        /// <summary>
        /// Gets the number of racks a bus can address: rack numbers go from 0 to 31.
        /// </summary>
        /// <returns>The number of racks.</returns>
        public static int GetRackQuantity()
        {
            return 32;
        }

        /// <summary>
        /// Puts the module into the slot of the rack.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="rackSlot">The slot.</param>
        /// <param name="rackSize">The number of slots the module takes.</param>
        public void AddDevice(ModuleDataBase module, int rackSlot, int rackSize)
        {
            module.Rack = this;
            module.RackSlot = rackSlot;
            this.Configuration?.Add(module);
        }

        /// <summary>
        /// Counts the modules of the rack that are of the type (a class or an interface).
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The count.</returns>
        public int GetModuleCount(Type type)
        {
            return this.GetModules().Count(type.IsInstanceOfType);
        }

        /// <summary>
        /// Gets the unique ids of the modules of the rack, indexed by slot: a free slot holds an
        /// empty guid, and the list spans the rack's slots (at least up to its last module).
        /// </summary>
        /// <returns>The unique ids.</returns>
        public Guid[] GetDeviceList()
        {
            ModuleDataBase[] modules = this.GetModules().ToArray();
            Guid[] devices = new Guid[Math.Max((int)this.TotalSlots, modules.Select(module => module.RackSlot + 1).DefaultIfEmpty(0).Max())];
            foreach (ModuleDataBase module in modules)
            {
                devices[module.RackSlot] = module.UniqueId;
            }

            return devices;
        }

        /// <summary>
        /// Gets the modules of the configuration that are in this rack, by slot.
        /// </summary>
        /// <returns>The module data.</returns>
        public IEnumerable<ModuleDataBase> GetModules()
        {
            if (this.Configuration == null)
            {
                return Enumerable.Empty<ModuleDataBase>();
            }

            return this.Configuration.Devices.OfType<ModuleDataBase>().Where(module => module.Rack == this).OrderBy(module => module.RackSlot);
        }
    }
}
