namespace Evsatro.Devices.DeviceData.DevicesBase
{
    using System;
    using Evsatro.DiagramEditor.Verifications;

    /// <summary>
    /// The data of a power supply module.
    /// </summary>
    [Serializable]
    public class PowerSupplyDataBase : ModuleDataBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PowerSupplyDataBase"/> class.
        /// </summary>
        public PowerSupplyDataBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PowerSupplyDataBase"/> class.
        /// </summary>
        /// <param name="uniqueId">Device unique id</param>
        /// <param name="configuration">Configuration class this device belongs to</param>
        public PowerSupplyDataBase(Guid uniqueId, Configuration configuration) :
            base(uniqueId, configuration)
        {
        }

        /// <summary>
        /// Gets the module consumption; none unless a power supply type says so.
        /// </summary>
        public virtual int CurrentConsumption
        {
            get { return 0; }
        }

        /// <summary>
        /// Verifies the data before (and after) compilation; a power supply type adds its rules.
        /// </summary>
        /// <param name="verifier">Verifier reference.</param>
        /// <param name="afterCompile">Indicates if is called after compile.</param>
        public virtual void Verify(IVerifier verifier, bool afterCompile)
        {
        }
    }
}
