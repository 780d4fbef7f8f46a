/*
 * Gives the editor static access to four shared platform services: messages, device manager,
 * object manager and language model manager. On the first read of any property, the Lazy creates a
 * single DependencyBag, and the component model fills in its providers. Every later read reuses
 * that bag and returns the provider's current Value, so callers never hold the providers
 * themselves.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave
{
    static class APEnvironment
    {
        /// <summary>
        /// Lazy defers building the bag, and so the injection call, until a service is first asked
        /// for. It then keeps that one bag for the life of the process.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
        public static IDeviceManager DeviceMgr { get { return s_bag.Value.DeviceMgrProvider.Value; } }
        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        public static ILanguageModelManager LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
    }

    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Fills the attributed provider properties below through their private setters. The
            // getters in APEnvironment assume this has already happened.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        // automatically assigned properties
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }


        // IDependencyInjectable members
        public void InjectionComplete()
        {
            
        }
    }
}
