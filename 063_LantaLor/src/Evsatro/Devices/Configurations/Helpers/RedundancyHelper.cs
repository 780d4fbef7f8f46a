namespace Evsatro.Devices.Configurations.Helpers
{
    using System;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using CodeBase.Enuns;
    using Evsatro.Devices.DeviceData;
    using Evsatro.Devices.DeviceData.DevicesBase;

    /// <summary>
    /// Tells how the project's CPU and power supplies are made redundant.
    /// </summary>
    public static class RedundancyHelper
    {
        /// <summary>
        /// Gets the redundancy of the project from its CPU's parameters: Primary when CPU
        /// redundancy is enabled (the project holds the primary CPU of the pair), ClusterRedundant
        /// when cluster redundancy is, otherwise NotRedundant (also without a CPU).
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>The redundancy.</returns>
        public static RedundancyInfoEnum GetRedundancyInfo(int projectHandle)
        {
            IDeviceObject cpu = ElreViaDeviceHelper.GetCpuDevice(projectHandle);

            if (IsParameterSet(cpu, CodeBase.Helper.RedundancyHelper.EnableCpuRedundancyParameterId))
            {
                return RedundancyInfoEnum.Primary;
            }

            return IsParameterSet(cpu, CodeBase.Helper.RedundancyHelper.EnableClusterRedundancyParameterId) ? RedundancyInfoEnum.ClusterRedundant : RedundancyInfoEnum.NotRedundant;
        }

        /// <summary>
        /// Gets the redundancy of the project that holds the stub.
        /// </summary>
        /// <param name="referenceStub">Any object of the project.</param>
        /// <returns>The redundancy.</returns>
        public static RedundancyInfoEnum GetRedundancyInfoFrom(IMetaObjectStub referenceStub)
        {
            return GetRedundancyInfo(referenceStub.ProjectHandle);
        }

        /// <summary>
        /// Gets a value indicating whether the CPU of the project that holds the stub has CPU
        /// redundancy enabled.
        /// </summary>
        /// <param name="referenceStub">Any object of the project.</param>
        /// <returns>True when enabled.</returns>
        public static bool IsCpuRedundancyEnabledFrom(IMetaObjectStub referenceStub)
        {
            return IsParameterSet(ElreViaDeviceHelper.GetCpuDevice(referenceStub.ProjectHandle), CodeBase.Helper.RedundancyHelper.EnableCpuRedundancyParameterId);
        }

        /// <summary>
        /// Gets a value indicating whether the CPU of the project has cluster redundancy enabled.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>True when enabled.</returns>
        public static bool IsClusterRedundantEnabled(int projectHandle)
        {
            return IsParameterSet(ElreViaDeviceHelper.GetCpuDevice(projectHandle), CodeBase.Helper.RedundancyHelper.EnableClusterRedundancyParameterId);
        }

        /// <summary>
        /// Gets a value indicating whether the power supply is the primary one of its rack: the
        /// first power supply by slot. A power supply not in a rack of the configuration is primary.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The power supply's object guid.</param>
        /// <returns>True for the primary power supply.</returns>
        public static bool IsPrimaryPsu(int projectHandle, Guid objectGuid)
        {
            ModuleDataBase module = Configuration.FindDevice(objectGuid, projectHandle) as ModuleDataBase;

            if (module == null || module.Rack == null)
            {
                return true;
            }

            PowerSupplyDataBase first = module.Rack.GetModules().OfType<PowerSupplyDataBase>().FirstOrDefault();

            return first == null || first.UniqueId == objectGuid;
        }

        /// <summary>
        /// Gets the main bus expansion of the configuration: the bus-expansion module of the lowest
        /// rack, in its lowest slot.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The device asking.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns>The module's object, or null when there is none.</returns>
        public static IMetaObjectStub GetMainBusExpansion(int projectHandle, Guid objectGuid, Configuration configuration)
        {
            ModuleDataBase main = configuration.Devices.OfType<ModuleDataBase>()
                .Where(module => module is IBusExpansion && module.Rack != null)
                .OrderBy(module => module.RackNum).ThenBy(module => module.RackSlot)
                .FirstOrDefault();

            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

            return main != null && objectManager.ExistsObject(projectHandle, main.UniqueId) ? objectManager.GetMetaObjectStub(projectHandle, main.UniqueId) : null;
        }

        /// <summary>
        /// Tells whether a boolean parameter of the device's connectors is TRUE.
        /// </summary>
        private static bool IsParameterSet(IDeviceObject device, long parameterId)
        {
            if (device == null || device.Connectors == null)
            {
                return false;
            }

            foreach (IConnector connector in device.Connectors)
            {
                IParameter parameter = connector.HostParameterSet?.GetParameter(parameterId);

                if (parameter != null)
                {
                    return string.Equals(parameter.Value, "TRUE", StringComparison.OrdinalIgnoreCase) || parameter.Value == "1";
                }
            }

            return false;
        }
    }
}
