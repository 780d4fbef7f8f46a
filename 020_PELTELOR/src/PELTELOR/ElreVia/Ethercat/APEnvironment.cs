/*
 * Gives the EtherCAT plug-in static access to host services. A static Lazy builds a single
 * DependencyBag on the first read of any property. The bag's constructor has the component model
 * fill its provider properties. Each static property then returns the Value of its provider in
 * that shared bag, so injection runs once per process.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Central access to the host services the EtherCAT plug-in uses; the dependency bag is built
	/// and injected on first access to any member.
	/// </summary>
	static class APEnvironment
	{
		/// <summary>
		/// Lazy's default thread-safe mode runs the factory at most once, even on concurrent first
		/// reads. An exception thrown during injection is cached and rethrown on every later
		/// access.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IEngine Engine => s_bag.Value.EngineProvider.Value;

		public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

		public static IDeviceManager10 DeviceMgr => s_bag.Value.DeviceMgrProvider.Value;

		public static IDeviceRepository DeviceRepository => s_bag.Value.DeviceRepositoryProvider.Value;

		public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

		public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

		public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

		public static ILibraryLoader3 LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;

		public static IEtherCATServices EthercatService => s_bag.Value.EthercatServiceProvider.Value;
	}

	class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Passing GetType() makes injection read the attributes of the bag's runtime type; the
			// provider properties are set here through their private setters.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceManager10> DeviceMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

		/// <summary>
		/// Only this provider is marked Optional, so the host does not have to offer a library
		/// loader.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ILibraryLoader3> LibraryLoaderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEtherCATServices> EthercatServiceProvider { get; private set; }

		/// <summary>
		/// Nothing is left to set up once the providers are filled; each service is reached through
		/// its provider when it is read.
		/// </summary>
		public void InjectionComplete()
		{
		}
	}
}
