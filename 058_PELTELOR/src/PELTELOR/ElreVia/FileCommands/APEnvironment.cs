/*
 * Gives the file commands static access to engine services and plug-ins. The first access to any
 * member that reads s_bag builds one DependencyBag, whose constructor has ComponentModel fill its
 * provider properties. The service properties then return the provider's Value, and the Create
 * methods ask a provider or the ComponentManager each time they are called. DependencyBag is
 * shared by every caller for the life of the process and is never rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELREVIA.InstallerIntegration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Static access to the engine services that the file commands use, resolved lazily on first
	/// use through one shared DependencyBag. The services named ...OrNull are optional and give
	/// null when the host has none.
	/// </summary>
	static class APEnvironment
	{
		internal static readonly Guid CleanAllCommandTypeGuid = new Guid("{A0B7C0E3-3F3D-4C0B-8E4E-6B3E2D1C9F11}");

		/// <summary>
		/// Lazy&lt;T&gt; built with only a factory is thread-safe by default, so concurrent first
		/// calls still create only one DependencyBag and run the injection once.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IEngine9 Engine
		{
			// Each service getter takes two steps: s_bag.Value forces the bag into existence, and
			// the provider's Value then returns the shared service instance.
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IMessageServiceWithKeys2 MessageService
		{
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		public static IObjectManager9 ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static IOptionStorage OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

		public static ILanguageModelManager LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static IOnlineManager OnlineMgr
		{
			get { return s_bag.Value.OnlineMgrProvider.Value; }
		}

		public static ICompilerVersionManager CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}

		public static IManagedLibraryManager ManagedLibraryMgr
		{
			get { return s_bag.Value.ManagedLibraryMgrProvider.Value; }
		}

		public static ICompiledLibraryCreator CompiledLibraryCreator
		{
			get { return s_bag.Value.CompiledLibraryCreatorProvider.Value; }
		}

		public static IVersionCompatibilityManager2 VersionCompatibilityMgrOrNull
		{
			// This provider and the two below are injected with Optional = true, which is why
			// these three properties carry the OrNull suffix and callers must check for null.
			get { return s_bag.Value.VersionCompatibilityMgrProvider.Value; }
		}

		public static IInstallerService InstallerServiceOrNull
		{
			get { return s_bag.Value.InstallerServiceProvider.Value; }
		}

		public static IFeatureSettingsManager2 FeatureSettingsMgrOrNull
		{
			get { return s_bag.Value.FeatureSettingsMgrProvider.Value; }
		}

		public static Profile Profile
		{
			// Both profile members read the IProfileInformation that InjectActiveProfile put into
			// the bag when it was built.
			get { return s_bag.Value.ProfileInformation.Profile; }
		}

		public static string ProfileName
		{
			get { return s_bag.Value.ProfileInformation.ProfileName; }
		}

		/// <summary>
		/// The main window, or null when the program runs without one.
		/// </summary>
		public static Form FrameForm
		{
			// Gives null when Engine.Frame is null; Frame is read twice, once for the check and
			// once for the Form.
			get { return Engine.Frame != null ? Engine.Frame.Form : null; }
		}

		/// <summary>
		/// Null when no clean-all command is installed.
		/// </summary>
		public static IStandardCommand CreateCleanAllCommand()
		{
			// Because of the "as" cast, a component under this guid that is not an
			// IStandardCommand also gives null.
			return ComponentManager.Singleton.TryCreateInstance(CleanAllCommandTypeGuid) as IStandardCommand;
		}

		public static IProfileExtensionService2 CreateProfileExtensionService()
		{
			// This class stores nothing between calls, so each call goes back to the
			// multiple-instance provider.
			return s_bag.Value.ProfileExtensionServiceProvider.CreateFirst();
		}

		public static IProfileExtensionDialog2 CreateProfileExtensionDialog()
		{
			return s_bag.Value.ProfileExtensionDialogProvider.CreateFirst();
		}

		public static IEnumerable<INewProjectWorkspaceSetupProvider> CreateNewProjectWorkspaceSetupProviders()
		{
			return s_bag.Value.NewProjectWorkspaceSetupProvidersProvider.Create();
		}

		public static IEnumerable<IAdditionalFileOpenDialogFilter> CreateAdditionalFileOpenDialogFilters()
		{
			return s_bag.Value.AdditionalFileOpenDialogFiltersProvider.Create();
		}

		public static IAdditionalFileOpenDialogFilter CreateAdditionalFileOpenDialogFilter(Guid filterGuid)
		{
			// Unlike CreateCleanAllCommand, this uses CreateInstance and a direct cast, so a
			// component of the wrong type throws InvalidCastException instead of giving null.
			return (IAdditionalFileOpenDialogFilter)ComponentManager.Singleton.CreateInstance(filterGuid);
		}

		public static ILoginService2 CreateLoginServiceWrapper()
		{
			// Each call returns a new wrapper; no instance is kept.
			return new LoginServiceWrapper();
		}

		public static ICustomInformationalProfileService CreateCustomInformationalProfileService()
		{
			return new CustomInformationalProfileService();
		}
	}

	/// <summary>
	/// Holds the injected providers behind APEnvironment. All of its properties have private
	/// setters, so only the injection in the constructor fills them.
	/// </summary>
	class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Passing the runtime type lets the injector find the attributed properties declared
			// below.
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		/// <summary>
		/// Empty because the bag needs no work after injection; the providers are only read on
		/// demand.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// The shared single-instance providers without Optional back the services that
		/// APEnvironment exposes without a null suffix.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys2> MessageServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager9> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompiledLibraryCreator> CompiledLibraryCreatorProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IVersionCompatibilityManager2> VersionCompatibilityMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IInstallerService> InstallerServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IFeatureSettingsManager2> FeatureSettingsMgrProvider { get; private set; }

		/// <summary>
		/// These multiple-instance providers are not marked Shared; they back the CreateFirst and
		/// Create calls in APEnvironment.
		/// </summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IProfileExtensionService2> ProfileExtensionServiceProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IProfileExtensionDialog2> ProfileExtensionDialogProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<INewProjectWorkspaceSetupProvider> NewProjectWorkspaceSetupProvidersProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IAdditionalFileOpenDialogFilter> AdditionalFileOpenDialogFiltersProvider { get; private set; }

		/// <summary>
		/// Fixed when the bag is built; a later profile change is not picked up through this shared
		/// instance.
		/// </summary>
		[InjectActiveProfile]
		public IProfileInformation ProfileInformation { get; private set; }
	}
}
