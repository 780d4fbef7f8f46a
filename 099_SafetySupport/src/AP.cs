/*
 * Gives the rest of the code static access to host services. Reading any `Deps` property creates
 * one `DependencyBag` on first use. The bag's constructor asks the component model to fill its
 * attributed provider properties, and each getter then reads the service from its provider.
 * `Projects` and `MessageService` reach the engine through `Deps` and cast the results to the
 * numbered interfaces. `Types.CreateInstance` forwards a type GUID to the component manager.
 */
namespace SafetySupport
{
    using System;
    using CdsObjectsHelper.Devices.Services;
    using CodeBase.CommonInterfaces;
    using Evsatro.DiagramEditor.Licensing;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;

    internal static class AP
    {
        /// <summary>
        /// `Dependencies` keeps no state of its own, so one lazily created instance is enough;
        /// `Lazy&lt;T&gt;` with no arguments uses the parameterless constructor and initializes
        /// thread-safely.
        /// </summary>
        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
        /// <summary>
        /// Injection runs inside the bag's constructor, so it happens once, on the first read of
        /// any `Dependencies` property.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        public static IDependencies Deps { get { return LazyDeps.Value; } }

        /// <summary>
        /// The cast needs the engine's project collection to implement `IProjects5`; if it does
        /// not, the cast throws `InvalidCastException`.
        /// </summary>
        public static IProjects5 Projects { get { return (IProjects5)Deps.Engine.Projects; } }

        public static IMessageService5 MessageService { get { return (IMessageService5)Deps.Engine.MessageService; } }

        /// <summary>
        /// Each getter reads through the bag's provider on every call and caches nothing here.
        /// </summary>
        private class Dependencies : IDependencies
        {
            public IAddNewDeviceToProject AddNewDeviceToProject
            {
                get { return LazyBag.Value.AddNewDeviceToProjectProvider.Value; }
            }

            public IEngine Engine
            {
                get { return LazyBag.Value.EngineProvider.Value; }
            }

            public IEventManager EventMgr
            {
                get { return LazyBag.Value.EventMgrProvider.Value; }
            }

            public IWinFormWrapper FrameForm
            {
                // The frame form comes from a proxy filled by `InjectFrameForm` rather than from a
                // single-instance provider.
                get { return LazyBag.Value.FrameFormProxy.FrameForm; }
            }

            public ILicenseFeatures LicenseFeatures
            {
                get { return LazyBag.Value.LicenseFeaturesProvider.Value; }
            }

            public IObjectManager8 ObjectMgr
            {
                get { return LazyBag.Value.ObjectMgrProvider.Value; }
            }

            public IObjectsImportedManager ObjectsImportedManager
            {
                get { return LazyBag.Value.ObjectsImportedManagerProvider.Value; }
            }
        }

        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                // Passing the runtime type lets the component model find the attributed properties
                // below and set their private setters.
                ComponentModel.Singleton.InjectDependencies(this, this.GetType());
            }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IAddNewDeviceToProject> AddNewDeviceToProjectProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEventManager> EventMgrProvider { get; private set; }

            [InjectFrameForm]
            public IWinFormWrapperProxy FrameFormProxy { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<ILicenseFeatures> LicenseFeaturesProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IObjectsImportedManager> ObjectsImportedManagerProvider { get; private set; }

            /// <summary>
            /// The bag only stores providers and reads them on demand, so nothing needs to happen
            /// after injection.
            /// </summary>
            public void InjectionComplete()
            {
                // Do nothing
            }
        }

        public static class Types
        {
            /// <summary>
            /// The GUID selects the registered type to create; the result is returned as `T`.
            /// </summary>
            public static T CreateInstance<T>(Guid typeGuid)
            {
                var instance = ComponentManager.Singleton.CreateInstance<T>(typeGuid);

                return instance;
            }
        }
    }
}
