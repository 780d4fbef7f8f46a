namespace LantaLor.DeviceData.Modules.PowerSupply
{
    using System;
    using Evsatro.Devices.DeviceData;
    using IDependencies = LantaLor.IDependencies;

    /// <summary>
    /// HX8300 device data
    /// </summary>
    [Serializable]
    public class HX8300Data : HadronPowerSupplyBEDataBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HX8300Data"/> class.
        /// </summary>
        public HX8300Data() :
            base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HX8300Data"/> class.
        /// </summary>
        /// <param name="uniqueId">
        /// Device unique id
        /// </param>
        /// <param name="configuration">
        /// Configuration class this device belongs to
        /// </param>
        public HX8300Data(Guid uniqueId, Configuration configuration) :
            base(uniqueId, configuration)
        {
        }
    }
}
