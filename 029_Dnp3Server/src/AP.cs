/*
 * Gives the DNP3 server code one static access point, AP.Deps, to four shared services: the device
 * adapter factory, the engine, the mapping variable factory and the object manager. Dependencies
 * forwards each of its properties to a provider held by DependencyBag. DependencyBag is created
 * lazily on first use and asks the component model to fill its providers in its constructor.
 * BehavioralHooks is a separate system interface that waits until all system instances are created
 * and then registers two binding types with the data location update service.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using DeviceBinding;
using DeviceBinding.Mappings;
using IEngine = PELTELOR.ElreVia.Core.IEngine;

namespace Dnp3.Server
{
    internal static class AP
    {
        public static IDependencies Deps => LazyDeps.Value;

        /// <summary>
        /// Both Lazy fields use the default constructor, so the first read of any Deps property
        /// builds DependencyBag once, thread-safely, and later reads reuse that instance.
        /// </summary>
        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
        private static readonly Lazy<DependencyBag> LazyBag  = new Lazy<DependencyBag>();

        private class Dependencies : IDependencies
        {
            /// <summary>
            /// Each property reads the provider's Value on every access rather than storing it, so
            /// it returns whatever the provider gives at that moment.
            /// </summary>
            public IDeviceAdapterFactory DeviceAdapterFactory =>
                    LazyBag.Value.DeviceAdapterFactoryProvider.Value;

            public IEngine Engine => LazyBag.Value.EngineProvider.Value;

            public IMappingVariableFactory MappingVariableFactory =>
                    LazyBag.Value.MappingVariableFactoryProvider.Value;

            public IObjectManager ObjectMgr => LazyBag.Value.ObjectMgrProvider.Value;
        }

        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                // The four provider setters below are private, so this call is the only shown way
                // they get values; each is marked as non-optional.
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceAdapterFactory> DeviceAdapterFactoryProvider
            {
                get;
                private set;
            }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEngine> EngineProvider
            {
                get;
                private set;
            }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IMappingVariableFactory> MappingVariableFactoryProvider
            {
                get;
                private set;
            }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider
            {
                get;
                private set;
            }

            public void InjectionComplete()
            {
                // Do nothing
            }
        }
    }

    [TypeGuid("{94AD0D50-C9A9-49FA-89B0-9DD4AB3F2442}")]
    [SystemInterface("Dnp3.Server.BehavioralHooks")]
    public class BehavioralHooks
    {
        public BehavioralHooks()
        {
            // Registration waits for this event so that the IDataLocationUpdate lookup runs only
            // after all system instances exist.
            ComponentManager.Singleton.AllSystemInstancesCreated +=
                OnAllSystemInstancesCreated;
        }

        private static void AddTypesToDataLocationUpdate()
        {
            var dataLocationUpdate = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<Protocols.DataLocation.IDataLocationUpdate>();
            dataLocationUpdate.AddDeviceBindingType(typeof(Bindings.Dnp3ServerBinding));
            dataLocationUpdate.AddDeviceBindingType(typeof(Bindings.ClientConnectedMappingBinding));
        }

        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            AddTypesToDataLocationUpdate();
        }
    }

}
