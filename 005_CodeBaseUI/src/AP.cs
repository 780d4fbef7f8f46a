/*
 * Gives the UI code one lazily built access point to shared core services. The first read of any
 * Deps property creates the DependencyBag, whose constructor asks the component model to inject a
 * shared provider into each attributed property; each Deps property then returns that provider's
 * current Value. Neither object exists until it is first used, and Lazy's default mode builds each
 * one at most once, even across threads.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using System;
using DeviceBinding;
using PELTELOR.ElreVia.Core.Commands;

namespace CodeBaseUI
{
    internal static class AP
    {
        /// <summary>
        /// Reading Deps only creates the light Dependencies wrapper; injection waits until one of
        /// its properties is read.
        /// </summary>
        public static IDependencies Deps { get { return LazyDeps.Value; } }

        #region DependencyBag
        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                // Passing GetType() lets injection fill the attributed properties declared on this
                // class; their setters are private, so injection is how they get values.
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            #region Injection des providers

            /// <summary>
            /// Each provider is requested as shared and not optional; the Dependencies properties
            /// read the provider's Value on every access instead of keeping it.
            /// </summary>
            [InjectSingleInstance(Shared=true, Optional=false)]
            public ISharedSingleInstanceProvider<IDeviceAdapterFactory> DeviceAdapterFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared=true, Optional=false)]
            public ISharedSingleInstanceProvider<IDeviceEditorWrapperFactory> DeviceEditorWrapperFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared=true, Optional=false)]
            public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

            [InjectSingleInstance(Shared=true, Optional=false)]
            public ISharedSingleInstanceProvider<ILanguageModelManager20> LanguageModelMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgr21Provider { get; private set; }

            [InjectSingleInstance(Shared=true, Optional=false)]
            public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

            [InjectSingleInstance(Shared=true, Optional=false)]
            public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

            #endregion

            #region IDependencyInjectable Members

            public void InjectionComplete()
            {
            }

            #endregion
        }
        #endregion

        #region Lazy instances
        /// <summary>
        /// Two separate Lazy fields keep Deps cheap: LazyDeps can be created without running
        /// injection, which happens only through LazyBag.
        /// </summary>
        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        #endregion

        #region Dependencies

        /// <summary>
        /// Every property goes through LazyBag, so the first read of any one of them runs injection
        /// for all seven providers.
        /// </summary>
        private class Dependencies : IDependencies
        {
            #region IDependencies Members

            public DeviceBinding.IDeviceAdapterFactory DeviceAdapterFactory { get { return LazyBag.Value.DeviceAdapterFactoryProvider.Value; } }

            public DeviceBinding.IDeviceEditorWrapperFactory DeviceEditorWrapperFactory { get { return LazyBag.Value.DeviceEditorWrapperFactoryProvider.Value; } }

            public IEngine Engine { get { return LazyBag.Value.EngineProvider.Value; } }

            public ILanguageModelManager20 LanguageModelMgr { get { return LazyBag.Value.LanguageModelMgrProvider.Value; } }

            public ILanguageModelManager21 LanguageModelMgr21 { get { return LazyBag.Value.LanguageModelMgr21Provider.Value; } }

            public IObjectManager ObjectMgr { get { return LazyBag.Value.ObjectMgrProvider.Value; } }

            public IOptionStorage OptionStorage { get { return LazyBag.Value.OptionStorageProvider.Value; } }
            #endregion
        }
        #endregion
    }
}
