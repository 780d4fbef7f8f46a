/*
 * An internal contract that gathers in one place the services the device binding code depends on.
 * The read-only properties expose shared services such as the engine, managers, repositories and
 * factories. The Create methods return service objects for updating and verifying bindings,
 * building a verifiable device adapter and updating mappings. The TryCreate and TryGet methods
 * return sequences of extension objects and of device binding types.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using CdsObjectsHelper.LanguageModel;
using CdsObjectsHelper.LanguageModel.Services;
using CdsObjectsHelper.Messages;
using CdsObjectsHelper.Objects;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Services;
using DeviceBinding.Services;
using DeviceBinding.Verifiers;
using DeviceBinding.Verifiers.Services;

namespace DeviceBinding
{
    /// <summary>
    /// There is no access modifier, so the interface is visible only inside this assembly.
    /// </summary>
    interface IDependencies
    {
        ICountArrayElements CountArrayElements { get; }
        ICountElementsOfType CountElementsOfType { get; }
        IDeviceAdapterFactory DeviceAdapterFactory { get; }
        IDeviceBindingRepository DeviceBindingRepository { get; }
        IDeviceEditorWrapperFactory DeviceEditorWrapperFactory { get; }
        IDeviceVerifierRepository DeviceVerifierRepository { get; }
        IEngine Engine { get; }
        IFinderFactory FinderFactory { get; }
        ILanguageModelManager6 LanguageModelMgr { get; }
        IManagedLibraryManager ManagedLibraryMgr { get; }
        IMappingRepository MappingRepository { get; }
        IMappingVariableFactory MappingVariableFactory { get; }
        IMessager Messager { get; }
        IObjectManager ObjectMgr { get; }
        ISourcePositionFactory SourcePositionFactory { get; }

        IUpdateAndVerifyBindings CreateUpdateAndVerifyBindings();
        ICreateVerifiableDeviceAdapter CreateVerifiableDeviceAdapter();
        IUpdateMappingVariables CreateUpdateMappings();
        /// <summary>
        /// These return sequences rather than single objects, so callers must handle any number of
        /// providers.
        /// </summary>
        IEnumerable<IIgnorePropertyProvider> TryCreateIgnorePropertyProviders();
        IEnumerable<IVerifyInitializer> TryCreateVerifyInitializers();
        IEnumerable<IOnAfterVerifyDevice> TryCreateAfterVerifyDevices();
        IEnumerable<Type> TryGetDeviceBindingTypes();
    }
}
