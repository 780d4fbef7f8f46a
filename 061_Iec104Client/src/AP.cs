/*
 * Resolves the plug-in's environment services on demand. Reading Deps creates the Dependencies
 * object once. Reading one of its properties creates the DependencyBag once; the bag's constructor
 * asks the component model to inject a provider for each attributed property, and the property
 * then returns that provider's Value. Both Lazy fields use the default thread-safe mode, so
 * concurrent first reads still build one instance each.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

using DeviceBinding;
using DeviceBinding.Mappings;

namespace Iec104.Client
{
    /// <summary>
    /// Single access point for the services this plug-in takes from its environment. Nothing is
    /// resolved until a property of Deps is first read.
    /// </summary>
    internal static class AP
    {
        public static IDependencies Deps { get { return LazyDeps.Value; } }

        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        private class Dependencies : IDependencies
        {
            /// <summary>
            /// Each read goes through the provider's Value, so whether the service object is reused
            /// depends on the provider, not on this class.
            /// </summary>
            public IDeviceAdapterFactory DeviceAdapterFactory { get { return LazyBag.Value.DeviceAdapterFactoryProvider.Value; } }
            public IEngine Engine { get { return LazyBag.Value.EngineProvider.Value; } }
            public IMappingVariableFactory MappingVariableFactory { get { return LazyBag.Value.MappingVariableFactoryProvider.Value; } }
        }

        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceAdapterFactory> DeviceAdapterFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IMappingVariableFactory> MappingVariableFactoryProvider { get; private set; }

            public void InjectionComplete() { }
        }
    }
}
