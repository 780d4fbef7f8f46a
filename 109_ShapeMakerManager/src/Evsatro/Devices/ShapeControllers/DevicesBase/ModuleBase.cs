namespace Evsatro.Devices.ShapeControllers.DevicesBase
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using Evsatro.Devices.DeviceData.DevicesBase;

    /// <summary>
    /// A module type: it takes slots of a rack.
    /// </summary>
    public class ModuleBase : DeviceBase
    {
        /// <summary>
        /// Gets the number of rack slots the module takes.
        /// </summary>
        public virtual uint Slots
        {
            get { return 1; }
        }

        /// <summary>
        /// Gets the order number of the module.
        /// </summary>
        public virtual string OrderNumber
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Gets the type of this device's data.
        /// </summary>
        public override Type DataType
        {
            get { return typeof(ModuleDataBase); }
        }

        /// <summary>
        /// Gets the module data.
        /// </summary>
        public ModuleDataBase ModuleData
        {
            get { return this.Data as ModuleDataBase; }
        }

        /// <summary>
        /// Gets the color of the module's border.
        /// </summary>
        /// <returns>The color.</returns>
        public virtual Color GetBorderColor()
        {
            return Color.Black;
        }

        /// <summary>
        /// Gets the connectors of the module: name, order and connector type.
        /// </summary>
        /// <returns>The connectors.</returns>
        public virtual IEnumerable<(string Name, byte Order, byte ConnectorType)> GetConnectors()
        {
            return Enumerable.Empty<(string, byte, byte)>();
        }

        /// <summary>
        /// Tells whether the module is an I/O module.
        /// </summary>
        /// <returns>True for an I/O module.</returns>
        public virtual bool IsIoModule()
        {
            return false;
        }
    }
}
