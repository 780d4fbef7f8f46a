/*
 * Gives this assembly static, lazily created access to four shared host services: the device
 * adapter factory, the engine, the mapping variable factory and the object manager. Callers read
 * AP.Deps, whose getters reach through LazyBag to the injected providers. The DependencyBag is
 * built, and so injected, only on the first service read, not when Deps is first touched. After
 * that, every read reuses the same bag and its providers.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using DeviceBinding;
using PELTELOR.ElreVia.Core.Objects;

namespace Dnp3.Client
{
    static class AP
    {
        #region Public Properties

        public static IDependencies Deps
        {
            get { return LazyDeps.Value; }
        }

        #endregion

        #region Static and Constant Fields

        /// <summary>
        /// Built on first access to Deps; it holds no state and reads each service from LazyBag on
        /// every property access.
        /// </summary>
        static readonly System.Lazy<Dependencies> LazyDeps =
            new System.Lazy<Dependencies>();

        /// <summary>
        /// Created only when a Dependencies getter first runs, so component-model injection is
        /// deferred until a service is needed.
        /// </summary>
        static readonly System.Lazy<DependencyBag> LazyBag =
            new System.Lazy<DependencyBag>();

        #endregion

        #region Nested Types

        /// <summary>
        /// Each getter returns the current Value of the matching shared provider, so it forwards
        /// reads and keeps no copy of its own.
        /// </summary>
        class Dependencies : IDependencies
        {
            #region Public Properties

            public IDeviceAdapterFactory DeviceAdapterFactory
            {
                get { return LazyBag.Value.DeviceAdapterFactoryProvider.Value; }
            }

            public IEngine Engine
            {
                get { return LazyBag.Value.EngineProvider.Value; }
            }

            public DeviceBinding.Mappings.IMappingVariableFactory MappingVariableFactory
            {
                get { return LazyBag.Value.MappingVariableFactoryProvider.Value; }
            }

            public IObjectManager ObjectMgr
            {
                get { return LazyBag.Value.ObjectMgrProvider.Value; }
            }
            #endregion
        }

        /// <summary>
        /// Receives its four providers through attribute-driven injection into the private setters.
        /// </summary>
        class DependencyBag : IDependencyInjectable
        {
            #region Constructors

            public DependencyBag()
            {
                // Runs injection while the object is still being constructed, so the providers are
                // set before Lazy hands the bag to any getter.
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// Shared and non-optional, like the other three providers below.
            /// </summary>
            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceAdapterFactory> DeviceAdapterFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<DeviceBinding.Mappings.IMappingVariableFactory> MappingVariableFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

            #endregion

            #region Public Methods and Operators

            /// <summary>
            /// Needs no post-injection work, because consumers read the providers lazily.
            /// </summary>
            public void InjectionComplete() { }

            #endregion
        }

        #endregion
    }
}
