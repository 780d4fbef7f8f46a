namespace LantaLor.DeviceData.DevicesBase
{
    using System;
    using Evsatro.Devices.DeviceData;
    using Evsatro.Devices.DeviceData.DevicesBase;

    /// <summary>
    /// The data of the Hadron CPUs.
    /// </summary>
    [Serializable]
    public class HadronCpuDataBase : CpuDataBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HadronCpuDataBase"/> class.
        /// </summary>
        public HadronCpuDataBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HadronCpuDataBase"/> class.
        /// </summary>
        /// <param name="uniqueId">Device unique id</param>
        /// <param name="configuration">Configuration class this device belongs to</param>
        public HadronCpuDataBase(Guid uniqueId, Configuration configuration) :
            base(uniqueId, configuration)
        {
        }
    }
}
