namespace DeviceBinding {
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using DeviceBinding.ParameterBinding;

    /// <summary>
    /// Builds adapters and the helpers they share; every Create overload returns an IDeviceAdapter.
    /// </summary>
    public interface IDeviceAdapterFactory
    {
        /// <summary>
        /// Cria um IDeviceAdapter do tipo DeviceAdapter.
        /// </summary>
        IDeviceAdapter Create();

        /// <summary>
        /// Cria um IDeviceAdapter do tipo DeviceAdapter.
        /// </summary>
        /// <typeparam name="TBinding">Tipo de DeviceBinding a ser incluído.</typeparam>
        IDeviceAdapter Create<TBinding>() where TBinding : IDeviceBinding, new();

        /// <summary>
        /// Cria um IDeviceAdapter do tipo DeviceAdapter.
        /// </summary>
        /// <param name="deviceBindTypes">Tipos de DeviceBinding a serem incluídos.</param>
        IDeviceAdapter Create(params Type[] deviceBindTypes);

        /// <summary>
        /// Cria um IDeviceAdapter do tipo DeviceAdapter.
        /// </summary>
        /// <param name="deviceBindTypes">Tipos de DeviceBinding a serem incluídos.</param>
        IDeviceAdapter Create(IEnumerable<Type> deviceBindTypes);

        /// <summary>
        /// Repository that picks the target used for writing each binding under a given SaveMode.
        /// </summary>
        SavingDevices.ISavingDeviceRepository CreateSavingDeviceRepository();

        /// <summary>
        /// Reads the list header on the connector at the given parameter id.
        /// </summary>
        IParametersListHeader GetParametersListHeader(IConnector connector, long parameterListHeaderId);

        /// <summary>
        /// Finds the binding property bound to a parameter position; offset narrows it to a
        /// sub-position.
        /// </summary>
        PropertyInfo GetPropertyInfo(Type deviceBindingType, long positionId, short? offset = null);

        /// <summary>
        /// Returns the binding types found in the assembly, ready to pass to Create.
        /// </summary>
        IEnumerable<Type> ScanTypesFromAssembly(Assembly assembly);

        /// <summary>
        /// Retorna uma Coleção de IDeviceBindings
        /// </summary>
        /// <typeparam name="TBinding">DeviceBinding matching type</typeparam>
        /// <param name="stub">IMetaObjectStub que possui os DeviceBindings</param>
        /// <param name="deviceBindTypes">DeviceBinding filter types</param>
        IEnumerable<TBinding> LoadBindings<TBinding>(IMetaObjectStub stub, params Type[] deviceBindTypes)
            where TBinding : IDeviceBinding;

        /// <summary>
        /// Same filter as LoadBindings, but returns only the first match.
        /// </summary>
        TBinding LoadFirstBinding<TBinding>(IMetaObjectStub stub, params Type[] deviceBindTypes)
            where TBinding : IDeviceBinding;

        /// <summary>
        /// Retorna uma Coleção de IDeviceBindings
        /// </summary>
        /// <typeparam name="TBinding">DeviceBinding matching type</typeparam>
        /// <param name="stub">IMetaObjectStub que possui os DeviceBindings</param>
        IEnumerable<TBinding> LoadBindings<TBinding>(IMetaObjectStub stub)
            where TBinding : IDeviceBinding;

        /// <summary>
        /// Same as the unfiltered LoadBindings, but returns only the first match.
        /// </summary>
        TBinding LoadFirstBinding<TBinding>(IMetaObjectStub stub)
            where TBinding : IDeviceBinding;

        /// <summary>
        /// Refreshes the mapping variables held by the binding's properties.
        /// </summary>
        void ReloadMappingVariables(IDeviceBinding deviceBinding);
    }
}
