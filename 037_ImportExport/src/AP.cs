/*
 * Gives the rest of the assembly one static access point, Deps, to six shared platform services.
 * Two lazy layers are used. Reading Deps builds only the Dependencies facade. The first read of
 * any facade property builds the DependencyBag, whose constructor asks the component model to
 * inject a provider into each attributed property. Each facade property then returns that
 * provider's Value on every read, so injection runs at most once.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;

using DeviceBinding;
using DeviceBinding.Mappings;

using System;

namespace ImportExport
{
    internal static class AP
    {
        /// <summary>
        /// The default Lazy constructor creates Dependencies through its parameterless constructor,
        /// and its default thread-safety mode builds it only once even under concurrent first
        /// access.
        /// </summary>
        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();

        public static IDependencies Deps => LazyDeps.Value;

        private class Dependencies : IDependencies
        {
            public IDeviceAdapterFactory DeviceAdapterFactory => LazyBag.Value.DeviceAdapterFactoryProvider.Value;

            public PELTELOR.ElreVia.Core.IEngine Engine => LazyBag.Value.EngineProvider.Value;

            public PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager LanguageModelMgr => LazyBag.Value.LanguageModelMgrProvider.Value;

            public IMappingVariableFactory MappingVariableFactory => LazyBag.Value.MappingVariableFactoryProvider.Value;

            public IObjectManager8 ObjectMgr => LazyBag.Value.ObjectMgrProvider.Value;

            public PELTELOR.ElreVia.Core.Online.IOnlineManager OnlineMgr => LazyBag.Value.OnlineMgrProvider.Value;
        }

        /// <summary>
        /// Declared after LazyDeps but still ready in time, because neither Lazy evaluates its
        /// value during static initialization, so the order of these fields does not matter.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                // Injection fills the provider properties, whose setters are private, before the
                // constructor returns. The facade properties depend on them being set once
                // LazyBag.Value is first read.
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceAdapterFactory> DeviceAdapterFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine> EngineProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IMappingVariableFactory> MappingVariableFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOnlineManager> OnlineMgrProvider { get; private set; }

            public void InjectionComplete()
            {
            }
        }
    }
}
