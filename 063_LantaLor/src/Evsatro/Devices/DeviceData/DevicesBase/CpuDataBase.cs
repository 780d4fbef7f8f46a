namespace Evsatro.Devices.DeviceData.DevicesBase
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using Evsatro.DiagramEditor.Verifications;

    /// <summary>
    /// The data of a CPU module.
    /// </summary>
    [Serializable]
    public class CpuDataBase : ModuleDataBase
    {
        /// <summary>
        /// Device id of the Profibus master module.
        /// </summary>
        public const string ProfibusDeviceId = "NX5001";

        /// <summary>
        /// Initializes a new instance of the <see cref="CpuDataBase"/> class.
        /// </summary>
        public CpuDataBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CpuDataBase"/> class.
        /// </summary>
        /// <param name="uniqueId">Device unique id</param>
        /// <param name="configuration">Configuration class this device belongs to</param>
        public CpuDataBase(Guid uniqueId, Configuration configuration) :
            base(uniqueId, configuration)
        {
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a redundant device; a CPU is not unless its type says so.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public virtual bool IsRedundant
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the CPU's "Enable_CPU_Redundancy" parameter is set.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool IsRedundantEnabled
        {
            get
            {
                IDeviceObject device = this.DeviceObject;

                if (device == null || device.Connectors == null)
                {
                    return false;
                }

                foreach (IConnector connector in device.Connectors)
                {
                    IParameter parameter = connector.HostParameterSet?.GetParameter(CodeBase.Helper.RedundancyHelper.EnableCpuRedundancyParameterId);

                    if (parameter != null)
                    {
                        return string.Equals(parameter.Value, "TRUE", StringComparison.OrdinalIgnoreCase) || parameter.Value == "1";
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the cpu module connector module type; none unless the CPU type says so.
        /// </summary>
        public virtual int CPUConnectorModuleType
        {
            get { return 0; }
        }

        /// <summary>
        /// Verifies the data before (and after) compilation; a CPU type adds its rules.
        /// </summary>
        /// <param name="verifier">Verifier reference.</param>
        /// <param name="afterCompile">Indicates if is called after compile.</param>
        public virtual void Verify(IVerifier verifier, bool afterCompile)
        {
        }

        /// <summary>
        /// Gets the Ethernet ports of the CPU.
        /// </summary>
        /// <returns>The explicit connectors whose interface is Ethernet.</returns>
        public IEnumerable<IExplicitConnector> GetEthernetConnectors()
        {
            IDeviceObject device = this.DeviceObject;

            if (device == null || device.Connectors == null)
            {
                return Enumerable.Empty<IExplicitConnector>();
            }

            return device.Connectors.OfType<IExplicitConnector>().Where(connector => connector.Interface != null && connector.Interface.IndexOf("Ethernet", StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        /// <summary>
        /// Gets the number of racks of the configuration.
        /// </summary>
        /// <returns>The number of racks.</returns>
        public int GetNumberOfRacks()
        {
            return this.Configuration == null ? 0 : this.Configuration.GetDevicesByType(typeof(RackDataBase)).Length;
        }

        /// <summary>
        /// Gets the number of Profibus master modules in the project.
        /// </summary>
        /// <returns>The number of Profibus modules.</returns>
        public int GetNumberOfProfibusInConfiguration()
        {
            if (this.Configuration == null)
            {
                return 0;
            }

            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

            return objectManager.GetAllObjects(this.Configuration.ProjectHandle)
                .Select(objectGuid => objectManager.GetObjectToRead(this.Configuration.ProjectHandle, objectGuid)?.Object as IDeviceObject)
                .Count(device => device != null && device.DeviceIdentification != null && device.DeviceIdentification.Id == ProfibusDeviceId);
        }
    }
}
