/*
 * Gives the server code static access to four shared platform services: the device adapter
 * factory, the engine, the mapping variable factory and the object manager. Reading Deps builds
 * the Dependencies object on first use. Each of its properties reads through a single
 * DependencyBag, also built on first use, whose constructor asks the component model to fill its
 * provider properties. Injection therefore happens at the first service read, not at the first
 * Deps access, and each property returns the current Value of its shared provider.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

using DeviceBinding.Mappings;
using DeviceBinding;

namespace Iec104.Server
{
    internal static class AP
    {
        public static IDependencies Deps { get { return LazyDeps.Value; } }
        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
        /// <summary>
        /// The default Lazy&lt;T&gt; mode is thread safe, so concurrent first reads still create
        /// and inject only one bag.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        private class Dependencies : IDependencies
        {
            public IDeviceAdapterFactory DeviceAdapterFactory { get { return LazyBag.Value.DeviceAdapterFactoryProvider.Value; } }
            public IEngine Engine { get { return LazyBag.Value.EngineProvider.Value; } }
            public IMappingVariableFactory MappingVariableFactory { get { return LazyBag.Value.MappingVariableFactoryProvider.Value; } }
            public IObjectManager ObjectMgr { get { return LazyBag.Value.ObjectMgrProvider.Value; } }
        }

        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                // Passing GetType() lets the component model find the InjectSingleInstance
                // attributes on the properties below and set them on this instance.
                PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
            }
            /// <summary>
            /// Optional = false marks every provider as required.
            /// </summary>
            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceAdapterFactory> DeviceAdapterFactoryProvider { get; private set; }
            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IMappingVariableFactory> MappingVariableFactoryProvider { get; private set; }
            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
            public void InjectionComplete() { }
        }
    }
}
