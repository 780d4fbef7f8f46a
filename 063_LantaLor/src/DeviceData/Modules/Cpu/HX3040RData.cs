namespace LantaLor.DeviceData.Modules.Cpu
{
    using System;
    using Evsatro.Devices.DeviceData;
    using IDependencies = LantaLor.IDependencies;

    /// <summary>
    /// HX3040R data
    /// </summary>
    public class HX3040RData : HX3040DataBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HX3040RData"/> class.
        /// </summary>
        public HX3040RData() :
            base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HX3040RData"/> class.
        /// </summary>
        /// <param name="uniqueId">
        /// Device unique id
        /// </param>
        /// <param name="configuration">
        /// Configuration class this device belongs to
        /// </param>
        public HX3040RData(Guid uniqueId, Configuration configuration) :
            base(uniqueId, configuration)
        {
        }
    }
}
