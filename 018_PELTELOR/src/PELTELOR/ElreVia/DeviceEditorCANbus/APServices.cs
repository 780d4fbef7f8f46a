/*
 * Gives the CAN device editor static access to platform services through one lazily built
 * dependency bag. The first read of any APEnvironment member creates a DependencyBag, whose
 * constructor asks the component model singleton to fill every attributed property. Properties
 * then read either a shared instance through a provider's Value, a type or a proxy. Create methods
 * call the provider's Create on each invocation instead of reading a Value. Several providers are
 * marked optional, so the members built on them carry OrNull or Exists wording.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Static front over the dependency bag. Every member goes through s_bag.Value, so no injection
	/// happens until the first member is touched, and all members then share that one bag.
	/// </summary>
	internal static class APEnvironment
	{
		#region Message Service
		public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
		#endregion // Message Service

		#region Frame
		/// <summary>
		/// Goes through the proxy injected by InjectFrameForm rather than a single-instance
		/// provider, so the frame form is read from the proxy at each access.
		/// </summary>
		public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }
		#endregion // Frame

		#region FDT Communication
		/// <summary>
		/// Comes from type information injected with Optional = true, and ExistsFdtCommunication is
		/// just a null check on this value.
		/// </summary>
		public static Type FdtCommunicationTypeOrNull { get { return s_bag.Value.FdtCommunicationTypeInfo.Type; } }

		/// <summary>
		/// True if <see cref="IFdtAsyncService"/> type is available and provisions a <see cref="InjectSingleInstanceAttribute"/> dependency
		/// </summary>
		public static bool ExistsFdtCommunication { get { return FdtCommunicationTypeOrNull != null; } }
		#endregion // FDT Communication

		public static IOnlineManager OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }

		#region Device Mgr
		public static IDeviceManager11 DeviceMgr { get { return s_bag.Value.DeviceMgrProvider.Value; } }
		#endregion // DeviceMgr

		#region Device Object Factory
		/// <summary>
		/// Calls Create on a non-shared provider each time instead of reading a cached Value, so
		/// callers should not rely on getting the same factory back.
		/// </summary>
		public static IObjectFactory CreateDeviceObjectFactory() { return s_bag.Value.DeviceObjectFactoryProvider.Create(); }
		#endregion // Device Object Factory

		#region TargetSettings Manager
		public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }
		#endregion // TargetSettings Manager

		#region TargetSettings Provider
		public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }
		#endregion // TargetSettings Provider

		#region Object manager
		public static IObjectManager12 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		#endregion // Object manager

		#region LibManager
		public static IManagedLibraryManager ManagedLibraryMgr { get { return s_bag.Value.ManagedLibraryMgrProvider.Value; } }
		public static ILibraryLoader10 LibraryLoader { get { return s_bag.Value.LibraryLoaderProvider.Value; } }
		#endregion // LibManager

		#region Messages
		public static IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }
		#endregion // Messages

		#region FDT Communication

		/// <summary>
		/// Creates a new instance of the <see cref="IFdtAsyncService"/> represented by <see cref="FdtCommunicationTypeOrNull"/>
		/// </summary>
		/// <returns>The new instance or <c>null</c> if <see cref="FdtCommunicationTypeOrNull"/> is <c>null</c></returns>
		public static IFdtAsyncService TryCreateFdtCommunication() { return s_bag.Value.FdtCommunicationProvider.Create(); }
		#endregion // FDT Communication

		/// <summary>
		/// Typed by the concrete CANNotification class rather than an interface, so the bag
		/// resolves that exact type as a shared instance.
		/// </summary>
		public static CANNotification CANNotification { get { return s_bag.Value.CANNotificationProvider.Value; } }

		#region Engine
		public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }
		#endregion // Engine

		#region FDT Integration
		/// <summary>
		/// Backed by a provider injected with both Shared and Optional set, hence the OrNull
		/// suffix.
		/// </summary>
		public static IFdtIntegration4 FdtIntegrationOrNull { get { return s_bag.Value.FdtIntegrationProvider.Value; } }
		#endregion // FDT Integration

		#region Language Model
		/// <summary>
		/// Each call asks the non-shared provider for a build property. BuildPropertyTypeGuid below
		/// reads the type GUID from this same provider without creating an instance.
		/// </summary>
		public static IBuildProperty CreateBuildProperty() { return s_bag.Value.BuildPropertyProvider.Create(); }
		public static Guid BuildPropertyTypeGuid { get { return s_bag.Value.BuildPropertyProvider.TypeGuid; } }
		public static ILanguageModelManager17 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
		public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
		#endregion // Language Model

		#region Device Repository
		/// <summary>
		/// Like the other Create methods, this goes to a non-shared provider on every call, whereas
		/// DeviceRepository beside it reads a shared Value.
		/// </summary>
		public static IBuilder2 CreateDeviceDescriptionBuilder() { return s_bag.Value.DeviceDescriptionBuilderProvider.Create(); }
		public static IDeviceRepository3 DeviceRepository { get { return s_bag.Value.DeviceRepositoryProvider.Value; } }
		#endregion // Device Repository

		#region ICANEdsFactory
		/// <summary>
		/// Returns whatever set the multiple-instances provider creates. The injection is optional,
		/// so the set may hold no factories.
		/// </summary>
		public static IEnumerable<ICANEdsFactory> CreateCANEdsFactories() { return s_bag.Value.CANEdsFactoriesProvider.Create(); }
		#endregion // ICANEdsFactory

		#region Placeholder Resolution
		public static ILibraryPlaceholderResolution CreatePlaceholderResolution() { return s_bag.Value.PlaceholderResolutionProvider.Create();	}
		#endregion // Placeholder Resolution
		
		/// <summary>
		/// Reads Value from a shared multiple-instances provider, unlike CreateCANEdsFactories,
		/// which calls Create on a non-shared one.
		/// </summary>
		public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners { get { return s_bag.Value.HiddenObjectAdornersProvider.Value; } }

		/// <summary>
		/// Lazy&lt;T&gt; built with only a factory uses thread-safe ExecutionAndPublication mode,
		/// so concurrent first accesses build one bag. If the constructor throws, that exception is
		/// cached and rethrown on every later access.
		/// </summary>
		private readonly static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>
	/// Holds the injection targets. Each property's attribute tells the component model what to
	/// inject: a shared or non-shared single instance, type information, a frame form proxy or
	/// multiple instances. Private setters leave assignment to the injector.
	/// </summary>
	internal class DependencyBag
		: IDependencyInjectable
	{
		/// <summary>
		/// Passes GetType() so the injector scans the runtime type's attributed properties.
		/// Injection runs entirely inside the constructor, so APEnvironment sees a filled bag as
		/// soon as Lazy returns it.
		/// </summary>
		public DependencyBag() { PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType()); }

		#region Device
		/// <summary>
		/// Shared = true gives a provider with a Value for a shared instance. Attributes without it
		/// give an ISingleInstanceProvider that APEnvironment uses only through Create.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

		#region Device Editor
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceManager11> DeviceMgrProvider { get; private set; }
		#endregion // Device Editor

		#region Device Object Factory

		[InjectSingleInstance]
		public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }
		#endregion // Device Object Factory

		#region Target Settings Manager
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
		#endregion // Target Settings Manager

		#region Target Settings Provider
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
		#endregion // Target Settings Provider

		#region ObjectMgr
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager12> ObjectMgrProvider { get; private set; }
		#endregion // ObjectMgr

		#region LibManager
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILibraryLoader10> LibraryLoaderProvider { get; private set; }
		#endregion // LibManager

		#region Messages
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }
		#endregion // Messages

		#region FDT Communication
		/// <summary>
		/// Optional, as is the type information below. Both describe the same FDT async service,
		/// one as a creator and one as a Type.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IFdtAsyncService> FdtCommunicationProvider { get; private set; }

		/// <summary>
		/// Injected as type information rather than an instance provider. It feeds
		/// FdtCommunicationTypeOrNull and ExistsFdtCommunication.
		/// </summary>
		[InjectSingleTypeInformation(Optional = true)]
		public ISpecificTypeInformation FdtCommunicationTypeInfo { get; private set; }
		#endregion // FDT Communication
		#endregion // Device

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<CANNotification> CANNotificationProvider { get; private set; }

		#region Engine
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
		#endregion // Engine

		#region FDT Integration
		/// <summary>
		/// The only single-instance injection that sets both Shared and Optional.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IFdtIntegration4> FdtIntegrationProvider { get; private set; }
		#endregion

		#region Language Model
		[InjectSingleInstance]
		public ISingleInstanceProvider<IBuildProperty> BuildPropertyProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		#endregion // Language Model

		#region Device Repository
		[InjectSingleInstance]
		public ISingleInstanceProvider<IBuilder2> DeviceDescriptionBuilderProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceRepository3> DeviceRepositoryProvider { get; private set; }
		#endregion // Device Repository

		#region Message Service
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
		#endregion // Message Service

		#region Frame
		/// <summary>
		/// Uses its own InjectFrameForm attribute and yields a proxy instead of a provider.
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }
		#endregion // Frame

		#region CANEdsFactories
		/// <summary>
		/// Optional multiple-instances injection. APEnvironment exposes it only through
		/// CreateCANEdsFactories.
		/// </summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<ICANEdsFactory> CANEdsFactoriesProvider { get; private set; }
		#endregion // CANEdsFactories

		#region Placeholder Resolution
		[InjectSingleInstance]
		public ISingleInstanceProvider<ILibraryPlaceholderResolution> PlaceholderResolutionProvider { get; private set; }
		#endregion // Placeholder Resolution

		#region HiddenObjectAdorner
		/// <summary>
		/// Shared multiple-instances injection, also optional. APEnvironment reads it as an
		/// enumerable through Value.
		/// </summary>
		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }
		#endregion // HiddenObjectAdorner

		/// <inheritdoc cref="IDependencyInjectable.InjectionComplete"/>
		public void InjectionComplete() { }
	}
}
