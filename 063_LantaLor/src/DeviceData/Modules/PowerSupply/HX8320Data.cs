namespace LantaLor.DeviceData.Modules.PowerSupply
{
    using System;
    using Evsatro.Devices.DeviceData;
    using IDependencies = LantaLor.IDependencies;

    /// <summary>
    /// HX8320 device data
    /// </summary>
    [Serializable]
    public class HX8320Data : HadronPowerSupplyBEDataBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HX8320Data"/> class.
        /// </summary>
        public HX8320Data() :
            base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HX8320Data"/> class.
        /// </summary>
        /// <param name="uniqueId">
        /// Device unique id
        /// </param>
        /// <param name="configuration">
        /// Configuration class this device belongs to
        /// </param>
        public HX8320Data(Guid uniqueId, Configuration configuration) :
            base(uniqueId, configuration)
        {
        }
    }
}
