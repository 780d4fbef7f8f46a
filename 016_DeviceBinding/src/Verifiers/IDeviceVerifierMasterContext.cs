namespace DeviceBinding.Verifiers
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using CdsObjectsHelper.Objects;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// O contexto que é propagado entre todos os verificadores, e presente todos os dados que elas precisam
    /// </summary>
    public interface IDeviceVerifierMasterContext
    {
        /// <summary>
        /// Shared data for the verifiers in one run.
        /// </summary>
        IDeviceAdapter DeviceAdapter { get; }
        IFinder Finder { get; }
        IMetaObjectStub MetaObjectStub { get; }

        /// <summary>
        /// Device and property indices must lie within the bindings this context was built with.
        /// </summary>
        IDeviceMessager GetMessager(int deviceIndex, int propertyIndex);

        /// <summary>
        /// Obtêm o <see cref="IDeviceBinding"/> pelo Indice
        /// </summary>
        /// <param name="deviceIndex">Indice do device</param>
        IDeviceBinding GetDeviceBinding(int deviceIndex);

        /// <summary>
        /// Lets a verifier check one device against the others, for example duplicates across
        /// devices.
        /// </summary>
        IList<IDeviceBinding> GetDeviceBindingsOfType(Type deviceBindingType);
        IList<IDeviceBinding> GetAllDeviceBindings();

        PropertyInfo GetPropertyInfo(int deviceIndex, int propertyIndex);
        IPropertyDescription GetPropertyDescription(int deviceIndex, int propertyIndex);
        
        /// <summary>
        /// O device esta com erro ?
        /// </summary>
        /// <param name="deviceBinding">O device alvo</param>
        bool HasError(IDeviceBinding deviceBinding);
    }
}
