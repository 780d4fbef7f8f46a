/*
 * Re-applies the variable name of each mapping variable on device bindings, then saves the
 * bindings through a device adapter. The factory overload creates an adapter for the repository's
 * device binding types and loads the bindings from the reference stub. It then hands them to the
 * adapter overload, which runs Update and passes its result to SaveDevices.
 */
namespace DeviceBinding.Mappings.Services
{
    using System.Collections.Generic;
    using System.Reflection;
    using CommunityToolkit.Diagnostics;
    using static DeviceBinding.AP;
    using DeviceBinding.Mappings;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    [TypeGuid("{F081A85F-3193-4A75-A62A-7E3C9BC47D6A}")]
    internal class UpdateMappingVariables : IUpdateMappingVariables
    {
        private readonly IMappingRepository mappingRepository;

        public UpdateMappingVariables()
            : this(Deps.MappingRepository)
        {
        }

        public UpdateMappingVariables(IMappingRepository mappingRepository)
        {
            Guard.IsNotNull(mappingRepository, nameof(mappingRepository));

            this.mappingRepository = mappingRepository;
        }

        public void Execute(IDeviceAdapter deviceAdapter, IEnumerable<IDeviceBinding> deviceBindings)
        {
            Guard.IsNotNull(deviceAdapter, nameof(deviceAdapter));
            Guard.IsNotNull(deviceBindings, nameof(deviceBindings));

            var updateDeviceBindings = this.Update(deviceBindings);
            deviceAdapter.SaveDevices(updateDeviceBindings);
        }

        public void Execute(IDeviceAdapterFactory deviceAdapterFactory, IMetaObjectStub referenceStub)
        {
            var deviceBindingTypes = this.mappingRepository.GetDeviceBindingTypes();

            var deviceAdapter = deviceAdapterFactory.Create(deviceBindingTypes);
            var deviceBindings = deviceAdapter.LoadDevicesFrom(referenceStub);

            this.Execute(deviceAdapter, deviceBindings);
        }

        /// <summary>
        /// The result is built lazily: the loop and the name reassignment run only as SaveDevices
        /// enumerates the result. A binding whose type has no mapping fields is left out of the
        /// output rather than yielded unchanged.
        /// </summary>
        internal IEnumerable<IDeviceBinding> Update(IEnumerable<IDeviceBinding> deviceBindings)
        {
            foreach (var deviceBinding in deviceBindings)
            {
                var type = deviceBinding.GetType();
                var fields = this.mappingRepository.GetFields(type);
                if (fields.Count == 0)
                {
                    // This device binding has no mapping variables,
                    // therefore no update has been performed.
                    continue;
                }

                foreach (var field in fields)
                {
                    // Each field returned by the repository must hold an IMappingVariable, or the
                    // cast throws.
                    var mappingVariable = (IMappingVariable)field.GetValue(deviceBinding);
                    // This assignment re-runs the VariableName setter with the value its getter
                    // returns.
                    mappingVariable.VariableName = mappingVariable.VariableName;
                }

                yield return deviceBinding;
            }
        }
    }
}
