namespace DeviceBinding
{
    using DeviceBinding.ParameterBinding;
    using DeviceBinding.SavingDevices;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// <see cref="DeviceAdapter"/> factory, this allow create <see cref="IDeviceAdapter"/> instances abstracting
    /// its real implementation to use the <see cref="ComponentAttribute"/>.
    /// </summary>
    [TypeGuid("{552ce85a-9b9d-4ba6-8d7c-ffd0fa07c401}")]
    public class DeviceAdapterFactory : IDeviceAdapterFactory
    {
        /// <summary>
        /// Creates an empty <see cref="IDeviceAdapter"/>.
        /// 
        /// In this case the entire list of devices will be used.
        /// </summary>
        /// <returns>An empty <see cref="IDeviceAdapter"/>.</returns>
        public IDeviceAdapter Create()
        {
            // Without binding types the adapter is not narrowed, so the whole device list is
            // loaded.
            return new DeviceAdapter();
        }

        /// <summary>
        /// Creates a <see cref="IDeviceAdapter"/> in which the devices loaded
        /// will match to <typeparamref name="TBinding"/>.
        /// </summary>
        /// <typeparam name="TBinding">The <see cref="IDeviceBinding"/> to match.</typeparam>
        /// <returns>A <see cref="IDeviceAdapter"/> in which the devices loaded
        /// will match to <typeparamref name="TBinding"/>.</returns>
        public IDeviceAdapter Create<TBinding>()
            where TBinding : IDeviceBinding, new()
        {
            // A single-element type array, so only devices matching TBinding are loaded; the new()
            // constraint is checked only at compile time here.
            return new DeviceAdapter(new[] { typeof(TBinding) });
        }

        /// <summary>
        /// Creates a <see cref="IDeviceAdapter"/> in which the devices loaded
        /// will match to the <see cref="IDeviceBinding"/> of the <paramref name="deviceBindTypes"/>.
        /// </summary>
        /// <param name="deviceBindTypes">The device bind types to match.</param>
        /// <returns>A <see cref="IDeviceAdapter"/> in which the devices loaded
        /// will match to the <see cref="IDeviceBinding"/> of the <paramref name="deviceBindTypes"/>.</returns>
        public IDeviceAdapter Create(params Type[] deviceBindTypes)
        {
            // The params array is passed through unchanged; calling with no arguments yields an
            // empty array rather than null.
            return new DeviceAdapter(deviceBindTypes);
        }

        /// <summary>
        /// Creates a <see cref="IDeviceAdapter"/> in which the devices loaded
        /// will match to the <see cref="IDeviceBinding"/> of the <paramref name="deviceBindTypes"/>.
        /// </summary>
        /// <param name="deviceBindTypes">The device bind types to match.</param>
        /// <returns>A <see cref="IDeviceAdapter"/> in which the devices loaded
        /// will match to the <see cref="IDeviceBinding"/> of the <paramref name="deviceBindTypes"/>.</returns>
        public IDeviceAdapter Create(IEnumerable<Type> deviceBindTypes)
        {
            return new DeviceAdapter(deviceBindTypes);
        }

        /// <summary>
        /// Creates an instance of <see cref="ISavingDeviceRepository"/> that
        /// allows preserve a device without it is saved.
        /// </summary>
        /// <returns>A new instance of <see cref="ISavingDeviceRepository"/>.</returns>
        public ISavingDeviceRepository CreateSavingDeviceRepository()
        {
            return new SavingDeviceRepository();
        }

        /// <summary>
        /// Gets an instance of <see cref="IParametersListHeader"/> from a connector.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="parameterListHeaderId">The parameter list header identifier.</param>
        /// <returns>An instance of <see cref="IParametersListHeader"/>.</returns>
        public IParametersListHeader GetParametersListHeader(
            IConnector connector,
            long parameterListHeaderId)
        {
            // Delegates to the static lookup so callers need not know the concrete header type.
            return ParametersListHeader.GetParametersListHeader(
                connector,
                parameterListHeaderId);
        }

        /// <summary>
        /// Gets the property info of a binding type from a position id.
        /// </summary>
        /// <param name="deviceBindingType">Type of the device binding.</param>
        /// <param name="positionId">The position id.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>
        /// The <see cref="PropertyInfo"/> of the device.
        /// </returns>
        public PropertyInfo GetPropertyInfo(Type deviceBindingType, long positionId, short? offset = null)
        {
            // Offset is optional; null is passed on as is, so the lookup decides how a missing
            // offset is handled.
            return DeviceAdapter.GetPropertyInfo(deviceBindingType, positionId, offset);
        }

        /// <summary>
        /// Loads the bindings.
        /// </summary>
        /// <typeparam name="TBinding">The type of the device binding.</typeparam>
        /// <param name="stub">The stub.</param>
        /// <param name="deviceBindTypes">The device bind types.</param>
        /// <returns>The device bindings loaded in the <paramref name="stub"/>.</returns>
        public IEnumerable<TBinding> LoadBindings<TBinding>(IMetaObjectStub stub, params Type[] deviceBindTypes)
            where TBinding : IDeviceBinding
        {
            // A new adapter is built on each call, so no match state is shared between loads.
            var deviceAdapter = new DeviceAdapter(deviceBindTypes);
            // OfType filters out loaded bindings of other types, so passing several bind types
            // still returns only TBinding instances; the result is lazy and enumerating it twice
            // filters twice.
            return deviceAdapter.LoadDevices(stub, false, true).OfType<TBinding>();
        }

        /// <summary>
        /// Loads the first <typeparamref name="TBinding"/> binding.
        /// </summary>
        /// <typeparam name="TBinding">The binding type to match.</typeparam>
        /// <param name="stub">The stub of the project or the device container object.</param>
        /// <param name="deviceBindTypes">The device bind types.</param>
        /// <returns>The first device binding loaded in the <paramref name="stub"/>.</returns>
        public TBinding LoadFirstBinding<TBinding>(IMetaObjectStub stub, params Type[] deviceBindTypes)
            where TBinding : IDeviceBinding
        {
            // Returns default for TBinding, which is null for reference types, when nothing in the
            // stub matches.
            return this.LoadBindings<TBinding>(stub, deviceBindTypes).FirstOrDefault();
        }

        /// <summary>
        /// Loads the bindings.
        /// </summary>
        /// <typeparam name="TBinding">The type of the device binding.</typeparam>
        /// <param name="stub">The stub.</param>
        /// <returns>The device bindings loaded in the <paramref name="stub"/>.</returns>
        public IEnumerable<TBinding> LoadBindings<TBinding>(IMetaObjectStub stub)
            where TBinding : IDeviceBinding
        {
            // Uses TBinding itself as the only bind type, so TBinding must be a concrete binding
            // class for anything to load.
            return this.LoadBindings<TBinding>(stub, typeof(TBinding));
        }

        /// <summary>
        /// Loads the first <typeparamref name="TBinding"/> binding.
        /// </summary>
        /// <typeparam name="TBinding">The binding type to match.</typeparam>
        /// <param name="stub">The stub of the project or the device container object.</param>
        /// <returns>The first device binding loaded in the <paramref name="stub"/>.</returns>
        public TBinding LoadFirstBinding<TBinding>(IMetaObjectStub stub)
            where TBinding : IDeviceBinding
        {
            // Same as LoadBindings with TBinding as the only bind type, but only the first match
            // is taken.
            return this.LoadFirstBinding<TBinding>(stub, typeof(TBinding));
        }

        /// <summary>
        /// Results come from the shared per-assembly cache in DeviceBindingScan, so repeated calls
        /// do not rescan.
        /// </summary>
        public IEnumerable<Type> ScanTypesFromAssembly(Assembly assembly)
        {
            return DeviceBindingScan.GetTypesFromAssembly(assembly);
        }

        /// <summary>
        /// Delegates to the static adapter helper; no adapter instance state is involved.
        /// </summary>
        public void ReloadMappingVariables(IDeviceBinding deviceBinding)
        {
            DeviceAdapter.ReloadMappingVariables(deviceBinding);
        }
    }
}
