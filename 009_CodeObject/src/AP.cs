/*
 * Gives the rest of the assembly static access to the engine, object manager and device
 * repository, resolved once through the component model's dependency injection. Reading Deps
 * creates a Dependencies object, and each of its properties forces LazyBag, whose constructor asks
 * the component model to inject three shared single-instance providers. Each property then reads
 * its provider's Value, so a service is fetched only when a property that needs it is first read.
 * PrimaryProject and GetProjectStructure are shortcuts through Deps.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeObject
{
    internal static class AP
    {
        public static IDependencies Deps
        {
            get { return LazyDeps.Value; }
        }

        public static DeviceObjectCache PlcDeviceCache
        {
            // Each read constructs a new DeviceObjectCache with its own empty value cache, so
            // callers should keep the returned instance rather than read this property again.
            get { return new DeviceObjectCache(Devicer.IsPlcDevice); }
        }

        public static IProject PrimaryProject
        {
            get { return Deps.Engine.Projects.PrimaryProject; }
        }

        public static IProjectStructure6 GetProjectStructure(int projectHandle)
        {
            // The cast throws InvalidCastException if the returned structure does not implement
            // IProjectStructure6.
            return (IProjectStructure6)Deps.ObjectMgr.GetProjectStructure(projectHandle);
        }


        private class Dependencies : IDependencies
        {
            public IDeviceRepository3 DeviceRepository
            {
                get { return LazyBag.Value.DeviceRepositoryProvider.Value; }
            }

            public IEngine Engine
            {
                get { return LazyBag.Value.EngineProvider.Value; }
            }


            public IObjectManager8 ObjectMgr
            {
                get { return LazyBag.Value.ObjectMgrProvider.Value; }
            }
        }

        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                // Fills the properties marked InjectSingleInstance below, passing GetType() so the
                // attributes of the runtime type are used.
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }


            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceRepository3> DeviceRepositoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }


            public void InjectionComplete()
            {
            }
        }


        /// <summary>
        /// A Lazy built with the default constructor is thread-safe, so each instance is created at
        /// most once even under concurrent first access.
        /// </summary>
        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();
    }
}
