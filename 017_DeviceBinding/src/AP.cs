/*
 * Gives the rest of the assembly one static entry point, Deps, through which it reaches services
 * supplied by the ElreVia component model. Two lazily created objects share the work. Dependencies
 * is what callers see, and each of its members reads from a DependencyBag whose properties are
 * filled by InjectDependencies when the bag is built. Neither object exists until it is first
 * used, so injection happens on the first read of a member of Deps, not on reading Deps itself.
 * Properties hand back the instance held by a single-instance provider, while the Create and
 * TryCreate methods ask a provider for objects on every call.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using CdsObjectsHelper.LanguageModel.Services;
using CdsObjectsHelper.Messages;
using CdsObjectsHelper.Objects;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Services;
using DeviceBinding.Services;
using DeviceBinding.Verifiers;
using DeviceBinding.Verifiers.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeviceBinding
{
    internal static class AP
    {
        /// <summary>
        /// Every read returns the same Dependencies object, which Lazy&lt;T&gt; with its default
        /// constructor builds once, in a thread-safe way, on the first read.
        /// </summary>
        public static IDependencies Deps
        {
            get
            {
                return LazyDeps.Value;
            }
        }

        /// <summary>
        /// Keeps no state of its own: every member goes through LazyBag on each access. The bag,
        /// and with it every injected provider, is therefore built on the first member access from
        /// any caller.
        /// </summary>
        private class Dependencies : IDependencies
        {
            /// <summary>
            /// Each property returns the Value of the matching provider at the moment of the call;
            /// nothing is cached in Dependencies itself.
            /// </summary>
            public ICountArrayElements CountArrayElements
            {
                get { return LazyBag.Value.CountArrayElementsProvider.Value; }
            }

            public ICountElementsOfType CountElementsOfType
            {
                get { return LazyBag.Value.CountElementsOfTypeProvider.Value; }
            }

            public IDeviceAdapterFactory DeviceAdapterFactory
            {
                get { return LazyBag.Value.DeviceAdapterFactoryProvider.Value; }
            }

            public IDeviceBindingRepository DeviceBindingRepository
            {
                get { return LazyBag.Value.DeviceBindingRepositoryProvider.Value; }
            }

            public IDeviceEditorWrapperFactory DeviceEditorWrapperFactory
            {
                get { return LazyBag.Value.DeviceEditorWrapperFactoryProvider.Value; }
            }

            public IDeviceVerifierRepository DeviceVerifierRepository
            {
                get { return LazyBag.Value.DeviceVerifierRepositoryProvider.Value; }
            }

            public IEngine Engine
            {
                get { return LazyBag.Value.EngineProvider.Value; }
            }

            public IFinderFactory FinderFactory
            {
                get { return LazyBag.Value.FinderFactoryProvider.Value; }
            }

            public PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager6 LanguageModelMgr
            {
                get { return LazyBag.Value.LanguageModelMgrProvider.Value; }
            }

            public PELTELOR.ElreVia.LibManObject.IManagedLibraryManager ManagedLibraryMgr
            {
                get { return LazyBag.Value.ManagedLibraryMgrProvider.Value; }
            }

            public IMappingRepository MappingRepository
            {
                get { return LazyBag.Value.MappingRepositoryProvider.Value; }
            }

            public IMappingVariableFactory MappingVariableFactory
            {
                get { return LazyBag.Value.MappingVariableFactoryProvider.Value; }
            }

            public IMessager Messager
            {
                get { return LazyBag.Value.MessagerProvider.Value; }
            }

            public PELTELOR.ElreVia.Core.Objects.IObjectManager ObjectMgr
            {
                get { return LazyBag.Value.ObjectMgrProvider.Value; }
            }

            public ISourcePositionFactory SourcePositionFactory
            {
                get { return LazyBag.Value.SourcePositionFactoryProvider.Value; }
            }

            /// <summary>
            /// The three Create methods read providers injected with Shared = false, unlike the
            /// properties above. They ask the provider through Create on every call instead of
            /// reading one Value.
            /// </summary>
            public IUpdateAndVerifyBindings CreateUpdateAndVerifyBindings()
            {
                return LazyBag.Value.UpdateAndVerifyBindingsProvider.Create();
            }

            public IUpdateMappingVariables CreateUpdateMappings()
            {
                return LazyBag.Value.UpdateMappingsProvider.Create();
            }

            public ICreateVerifiableDeviceAdapter CreateVerifiableDeviceAdapter()
            {
                return LazyBag.Value.VerifiableDeviceAdapterProvider.Create();
            }

            /// <summary>
            /// The TryCreate methods read providers injected with Optional = true. Their result is
            /// a sequence that may hold any number of items, including none.
            /// </summary>
            public IEnumerable<IOnAfterVerifyDevice> TryCreateAfterVerifyDevices()
            {
                return LazyBag.Value.AfterVerifyDevicesProvider.Create();
            }

            /// <summary>
            /// Maps each type GUID registered for IDeviceBinding to its plug-in type through the
            /// dependency manager. Select is deferred, so the lookups run only when the caller
            /// enumerates the result, and run again on every enumeration.
            /// </summary>
            public IEnumerable<Type> TryGetDeviceBindingTypes()
            {
                return LazyBag.Value.DeviceBindingTypesProvider.TypeGuids.Select(CodeDependency.DependencyManager.GetPlugInType);
            }

            public IEnumerable<IIgnorePropertyProvider> TryCreateIgnorePropertyProviders()
            {
                return LazyBag.Value.IgnorePropertyProvidersProvider.Create();
            }

            public IEnumerable<IVerifyInitializer> TryCreateVerifyInitializers()
            {
                return LazyBag.Value.VerifyInitializersProvider.Create();
            }
        }

        /// <summary>
        /// Receives the providers from the component model. Each property's Inject attribute states
        /// whether a single or a multiple instance provider is wanted and carries its Shared and
        /// Optional settings.
        /// </summary>
        private class DependencyBag : IDependencyInjectable
        {
            /// <summary>
            /// Injection runs inside the constructor, so the providers are assigned before LazyBag
            /// hands out the bag. GetType() passes the runtime type whose attributed properties are
            /// to be filled.
            /// </summary>
            public DependencyBag()
            {
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            /// <summary>
            /// Every multiple-instance provider in the bag is Optional = true, whereas every
            /// single-instance provider is Optional = false.
            /// </summary>
            [InjectMultipleInstances(Shared = false, Optional = true)]
            public IMultipleInstancesProvider<IOnAfterVerifyDevice> AfterVerifyDevicesProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<ICountArrayElements> CountArrayElementsProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<ICountElementsOfType> CountElementsOfTypeProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceAdapterFactory> DeviceAdapterFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceBindingRepository> DeviceBindingRepositoryProvider { get; private set; }

            [InjectMultipleInstances(Shared = false, Optional = true)]
            public IMultipleInstancesProvider<IDeviceBinding> DeviceBindingTypesProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceEditorWrapperFactory> DeviceEditorWrapperFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceVerifierRepository> DeviceVerifierRepositoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IFinderFactory> FinderFactoryProvider { get; private set; }

            [InjectMultipleInstances(Shared = false, Optional = true)]
            public IMultipleInstancesProvider<IIgnorePropertyProvider> IgnorePropertyProvidersProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager6> LanguageModelMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.LibManObject.IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IMappingRepository> MappingRepositoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IMappingVariableFactory> MappingVariableFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IMessager> MessagerProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager> ObjectMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<ISourcePositionFactory> SourcePositionFactoryProvider { get; private set; }

            /// <summary>
            /// The last three single-instance providers are not shared and expose Create rather
            /// than Value.
            /// </summary>
            [InjectSingleInstance(Shared = false, Optional = false)]
            public ISingleInstanceProvider<IUpdateAndVerifyBindings> UpdateAndVerifyBindingsProvider { get; private set; }

            [InjectSingleInstance(Shared = false, Optional = false)]
            public ISingleInstanceProvider<IUpdateMappingVariables> UpdateMappingsProvider { get; private set; }

            [InjectSingleInstance(Shared = false, Optional = false)]
            public ISingleInstanceProvider<ICreateVerifiableDeviceAdapter> VerifiableDeviceAdapterProvider { get; private set; }

            [InjectMultipleInstances(Shared = false, Optional = true)]
            public IMultipleInstancesProvider<IVerifyInitializer> VerifyInitializersProvider { get; private set; }

            /// <summary>
            /// Part of IDependencyInjectable; the bag has nothing further to set up, so the body is
            /// empty.
            /// </summary>
            public void InjectionComplete()
            {
            }
        }

        /// <summary>
        /// Static fields are set before AP is first used, but each Lazy calls its value's default
        /// constructor only on the first Value read.
        /// </summary>
        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();

        /// <summary>
        /// Shared by every Dependencies member. Because the DependencyBag constructor performs the
        /// injection, a failure there surfaces on the first member access rather than when the
        /// class is loaded.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();
    }
}
