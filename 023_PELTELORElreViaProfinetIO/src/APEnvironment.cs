/*
 * Gives the ProfinetIO plug-in static access to host services through one lazily built
 * DependencyBag. On the first read of any member, Lazy constructs the bag, and the bag asks the
 * component model to inject all of its provider properties. Service properties then read the
 * provider's Value. The device description builder and the converter factories are obtained
 * through Create instead.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Modularity;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// Static access to the plug-in's services. The dependency bag is created on the first access
    /// to any member.
    /// </summary>
    static class APEnvironment
    {
        /// <summary>
        /// APEnvironment keeps no copy of the service: every read goes through s_bag.Value and then
        /// the provider's Value.
        /// </summary>
        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static IOnlineManager8 OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        public static IDeviceManager11 DeviceMgr
        {
            get { return s_bag.Value.DeviceMgrProvider.Value; }
        }

        public static IObjectManager8 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        public static ConfigController ConfigController
        {
            get { return s_bag.Value.ConfigControllerProvider.Value; }
        }

        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static ILanguageModelManager30 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IDeviceRepository DeviceRepository
        {
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }

        public static IInterProcessCommunicationManagerFactory InterProcessCommunicationManager
        {
            get { return s_bag.Value.InterProcessCommunicationManagerProvider.Value; }
        }

        public static IBuilder4 CreateDeviceDescriptionBuilder()
        {
            // This is a single-instance provider that is not marked Shared, unlike the providers
            // behind the properties above, and it is read through Create rather than Value.
            return s_bag.Value.DeviceDescriptionBuilderProvider.Create();
        }

        public static IEnumerable<IConverterFactory> CreateConverterFactories()
        {
            // The result is whatever the multiple-instances provider returns; APEnvironment adds
            // no filtering or caching of its own.
            return s_bag.Value.ConverterFactoriesProvider.Create();
        }

        /// <summary>
        /// Lazy&lt;T&gt; with only a factory uses LazyThreadSafetyMode.ExecutionAndPublication, so
        /// concurrent first accesses still build a single bag. If the constructor throws, that
        /// exception is cached, and every later member access rethrows it.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection writes to the properties below, whose setters are private. It runs inside
            // the constructor, so the bag is complete before Lazy publishes it.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Ten providers, from here down to InterProcessCommunicationManagerProvider, are injected
        /// as shared single instances and read through Value.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager8> OnlineMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager11> DeviceMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ConfigController> ConfigControllerProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager30> LanguageModelMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IInterProcessCommunicationManagerFactory> InterProcessCommunicationManagerProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IBuilder4> DeviceDescriptionBuilderProvider { get; private set; }
        /// <summary>
        /// This is the only injection marked Optional, and CreateConverterFactories hands on what
        /// its Create returns.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IConverterFactory> ConverterFactoriesProvider { get; private set; }
    }
}
