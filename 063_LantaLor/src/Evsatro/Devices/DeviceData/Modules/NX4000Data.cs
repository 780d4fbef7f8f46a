namespace Evsatro.Devices.DeviceData.Modules
{
    using System;
    using Evsatro.Devices.DeviceData.DevicesBase;

    /// <summary>
    /// NX4000 bus expansion module device data
    /// </summary>
    [Serializable]
    public class NX4000Data : ModuleDataBase, IBusExpansion
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NX4000Data"/> class.
        /// </summary>
        public NX4000Data() :
            base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NX4000Data"/> class.
        /// </summary>
        /// <param name="uniqueId">
        /// Device unique id
        /// </param>
        /// <param name="configuration">
        /// Configuration class this device belongs to
        /// </param>
        public NX4000Data(Guid uniqueId, Configuration configuration) :
            base(uniqueId, configuration)
        {
        }

        /// <summary>
        /// Gets or sets the cable type connected.
        /// </summary>
        public string CableType { get; set; }

        /// <summary>
        /// Gets the module rack number in the configuration.
        /// </summary>
        /// <returns>The rack number.</returns>
        public int GetRackNumber()
        {
            return this.RackNum;
        }
    }
}
