/*
 * Gives static, lazily built access to the shared platform services. Deps creates one Dependencies
 * object on first use, and each of its properties reads the single DependencyBag. The bag's
 * constructor has ComponentModel.Singleton inject a provider into every property marked with
 * InjectSingleInstance. A service is fetched from its provider only when a property is read, and
 * nothing is resolved before the first access to Deps, Projects or GetProjectStructure. Projects
 * and GetProjectStructure are shortcuts that go through Deps to the engine and the object manager,
 * so the component model must already be running when they are first called.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using DeviceBinding;
using OEMSettings;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace CodeBase
{
	/// <summary>
	/// Amount of shortcut access to cds objects
	/// </summary>
	static internal class AP
	{
		public static IDependencies Deps
		{
			get
			{
				// A Lazy<T> built with its parameterless constructor initializes in a thread-safe
				// way, so concurrent first readers share one Dependencies instance.
				return LazyDeps.Value;
			}
		}

		public static PELTELOR.ElreVia.Core.IProjects Projects
		{
			get
			{
				return Deps.Engine.Projects;
			}
		}

		public static PELTELOR.ElreVia.Core.Objects.IProjectStructure2 GetProjectStructure(int projectHandle)
		{
			// The object manager's result is cast directly, so a structure that does not implement
			// IProjectStructure2 raises InvalidCastException instead of returning null.
			return (PELTELOR.ElreVia.Core.Objects.IProjectStructure2) Deps.ObjectMgr.GetProjectStructure(projectHandle);
		}

		/// <summary>
		/// Thin facade over the bag that keeps no state of its own. Every property access reads
		/// LazyBag and then the provider's Value, so any caching of the service itself is left to
		/// the provider.
		/// </summary>
		private class Dependencies : IDependencies
		{
			public IDeviceAdapterFactory DeviceAdapterFactory
			{
				get
				{
					return LazyBag.Value.DeviceAdapterFactoryProvider.Value;
				}
			}
			public IDeviceRepository3 DeviceRepository
			{
				get
				{
					return LazyBag.Value.DeviceRepositoryProvider.Value;
				}
			}
			public IEngine Engine
			{
				get
				{
					return LazyBag.Value.EngineProvider.Value;
				}
			}
			public ILanguageModelManager16 LanguageModelMgr
			{
				get
				{
					return LazyBag.Value.LanguageModelMgrProvider.Value;
				}
			}
			public ILanguageModelUtilities LanguageModelUtilities
			{
				get
				{
					return LazyBag.Value.LanguageModelUtilitiesProvider.Value;
				}
			}
			public IManagedLibraryManager ManagedLibraryMgr
			{
				get
				{
					return LazyBag.Value.ManagedLibraryMgrProvider.Value;
				}
			}
			public IMessageStorage MessageStorage
			{
				get
				{
					return LazyBag.Value.MessageStorageProvider.Value;
				}
			}
			public IOEMSettingsManager OEMSettingsManager
			{
				get
				{
					return LazyBag.Value.OEMSettingsManagerProvider.Value;
				}
			}
			public IObjectManager8 ObjectMgr
			{
				get
				{
					return LazyBag.Value.ObjectMgrProvider.Value;
				}
			}
			public IOnlineManager9 OnlineMgr
			{
				get
				{
					return LazyBag.Value.OnlineMgrProvider.Value;
				}
			}
			public IOptionStorage4 OptionStorage
			{
				get
				{
					return LazyBag.Value.OptionStorageProvider.Value;
				}
			}
			public ITargetSettingsManager2 TargetSettingsMgr
			{
				get
				{
					return LazyBag.Value.TargetSettingsMgrProvider.Value;
				}
			}
			public IVersionCompatibilityManager3 VersionCompatibilityManager
			{
				get
				{
					return LazyBag.Value.VersionCompatibilityManagerProvider.Value;
				}
			}
		}

		private class DependencyBag : IDependencyInjectable
		{
			public DependencyBag()
			{
				// Injection runs inside the constructor, so the first read of LazyBag.Value is the
				// point where all thirteen provider properties get filled.
				ComponentModel.Singleton.InjectDependencies(this, this.GetType());
			}

			/// <summary>
			/// Each provider is requested as shared and not optional. Adding a service means adding
			/// a property here and a matching pass-through in Dependencies that reads its Value.
			/// </summary>
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IDeviceAdapterFactory> DeviceAdapterFactoryProvider { get; private set; }
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IDeviceRepository3> DeviceRepositoryProvider { get; private set; }
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<ILanguageModelManager16> LanguageModelMgrProvider { get; private set; }
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IOEMSettingsManager> OEMSettingsManagerProvider { get; private set; }
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IOnlineManager9> OnlineMgrProvider { get; private set; }
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IOptionStorage4> OptionStorageProvider { get; private set; }
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<ITargetSettingsManager2> TargetSettingsMgrProvider { get; private set; }
			[InjectSingleInstance(Shared = true, Optional = false)]
			public ISharedSingleInstanceProvider<IVersionCompatibilityManager3> VersionCompatibilityManagerProvider { get; private set; }

			public void InjectionComplete()
			{
			}
		}

		/// <summary>
		/// Both holders are static fields, so initialization is tied to the type. Lazy&lt;T&gt;
		/// creates Dependencies and DependencyBag through their parameterless constructors, so both
		/// must keep one.
		/// </summary>
		private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
		private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();
	}
}
