namespace LantaLor.DeviceData.Modules.Cpu
{
    using System;
    using Evsatro.Devices;
    using Evsatro.Devices.DeviceData;
    using IDependencies = LantaLor.IDependencies;

    /// <summary>
    /// HX3040 Data
    /// </summary>
    public class HX3040Data : HX3040DataBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HX3040Data"/> class.
        /// </summary>
        public HX3040Data() :
            base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HX3040Data"/> class.
        /// </summary>
        /// <param name="uniqueId">
        /// Device unique id
        /// </param>
        /// <param name="configuration">
        /// Configuration class this device belongs to
        /// </param>
        public HX3040Data(Guid uniqueId, Configuration configuration) :
            base(uniqueId, configuration)
        {
        }
    }
}
