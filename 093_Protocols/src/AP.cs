/*
 * Gives the Protocols code one static access point to host services obtained from the component
 * model. Deps lazily creates a Dependencies object whose members each read LazyBag.Value, so the
 * DependencyBag and its dependency injection are built only on the first member read, not on the
 * first Deps access. Single-instance and shared services come from a provider's Value, while the
 * TryCreate methods call Create on non-shared multiple-instance providers at every call.
 * PrimaryProject, Projects and CommandMgr are shortcuts that cast the engine to other interfaces.
 */
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;

using CodeBase.CommonInterfaces;

using CommunityToolkit.Diagnostics;

using Protocols.Diagnostic;

namespace Protocols
{
	/// <summary>
	/// Holds no state of its own besides the two Lazy fields; every member is static and reads
	/// through them.
	/// </summary>
	internal static class AP
	{
		/// <summary>
		/// Uses the default Lazy thread-safety mode, so concurrent first reads share one
		/// Dependencies instance.
		/// </summary>
		public static IDependencies Deps
			=> LazyDeps.Value;

		/// <summary>
		/// Reads through Projects at every call, so it reflects the current primary project after a
		/// switch.
		/// </summary>
		public static PELTELOR.ElreVia.Core.IProject PrimaryProject =>
			Projects.PrimaryProject;
		/// <summary>
		/// Casts the injected IEngine3 to IEngine; an engine that does not implement it makes this
		/// throw InvalidCastException.
		/// </summary>
		public static IProjects Projects =>
			((PELTELOR.ElreVia.Core.IEngine)Deps.Engine).Projects;
		/// <summary>
		/// Both casts are checked at each read, so a command manager that is not an
		/// ICommandManager11 throws InvalidCastException here.
		/// </summary>
		public static ICommandManager11 CommandMgr =>
			(ICommandManager11)((PELTELOR.ElreVia.Core.IEngine)Deps.Engine).CommandManager;

		/// <summary>
		/// The settings sequence is taken when this is called, but the IsMatch filter runs lazily
		/// at each enumeration, so a caller that enumerates twice tests every setting twice.
		/// </summary>
		public static IEnumerable<IDiagnosticVariableSettings>
			GetDiagnosticVariableSettingsByProject(int projectHandle) =>
			Deps.DiagnosticVariableSettings.Where(s => s.IsMatch(projectHandle));

		/// <summary>
		/// The parameterless Lazy constructor instantiates Dependencies through its default
		/// constructor; Dependencies holds nothing, so creating it triggers no injection.
		/// </summary>
		private static readonly System.Lazy<Dependencies> LazyDeps = new System.Lazy<Dependencies>();
		/// <summary>
		/// Kept apart from LazyDeps so that building the bag, which runs injection in its
		/// constructor, waits until a service is actually read.
		/// </summary>
		private static readonly System.Lazy<DependencyBag> LazyBag = new System.Lazy<DependencyBag>();

		/// <summary>
		/// Forwards each member to a provider in the shared bag; nothing is cached here, so each
		/// read goes back to the provider.
		/// </summary>
		private class Dependencies : IDependencies
		{
			/// <summary>
			/// Every property reads LazyBag.Value first, so the first property read on any thread
			/// runs the bag's injection once for all of them.
			/// </summary>
			public DeviceBinding.IDeviceAdapterFactory DeviceAdapterFactory => LazyBag.Value.DeviceAdapterFactoryProvider.Value;
			public DeviceBinding.IDeviceEditorWrapperFactory DeviceEditorWrapperFactory => LazyBag.Value.DeviceEditorWrapperFactoryProvider.Value;
			public PELTELOR.ElreVia.DeviceObject.IDeviceRepository DeviceRepository => LazyBag.Value.DeviceRepositoryProvider.Value;
			/// <summary>
			/// Shared multiple-instance provider: the whole sequence comes from Value, and its
			/// injection is declared Optional.
			/// </summary>
			public IEnumerable<IDiagnosticVariableSettings> DiagnosticVariableSettings => LazyBag.Value.DiagnosticVariableSettingsProvider.Value;
			public PELTELOR.ElreVia.Core.IEngine3 Engine => LazyBag.Value.EngineProvider.Value;
			public CodeBase.CommonInterfaces.IEventManager EventMgr => LazyBag.Value.EventMgrProvider.Value;
			public CdsObjectsHelper.Editors.IGroupEditorsManager GroupEditorsMgr => LazyBag.Value.GroupEditorsMgrProvider.Value;
			public PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21 LanguageModelMgr => LazyBag.Value.LanguageModelMgrProvider.Value;
			public IEnumerable<AdjustingMappings.IMappingAdjusterFactory> MappingAdjusterFactories => LazyBag.Value.MappingAdjusterFactoriesProvider.Value;
			public DeviceBinding.Mappings.IMappingVariableFactory MappingVariableFactory => LazyBag.Value.MappingVariableFactoryProvider.Value;
			public IObjectManager8 ObjectMgr => LazyBag.Value.ObjectMgrProvider.Value;
			public IOptionStorage OptionStorage => LazyBag.Value.OptionStorageProvider.Value;
			[System.Obsolete("Legacy code. It was kept only to allow opening of old projects.")]
			public IEnumerable<PreventModification.IOverridePreventModificationProperty> OverridePreventModificationProperty => LazyBag.Value.OverridePreventModificationPropertyProvider.Value;
			public IEnumerable<PreventModification.IOverridePreventModification> OverridePreventModifications => LazyBag.Value.OverridePreventModificationsProvider.Value;
			public PreventModification.IPreventObjectModification PreventObjectModification => LazyBag.Value.PreventObjectModificationProvider.Value;
			/// <summary>
			/// Its provider is the only single-instance one in the bag declared Optional = true.
			/// </summary>
			public ISeparatedDiagnosticVariable SeparatedDiagnosticVariableOrNull => LazyBag.Value.SeparatedDiagnosticVariableProvider.Value;
			public IStoreDiagnosticVariable StoreDiagnosticVariable => LazyBag.Value.StoreDiagnosticVariableProvider.Value;
			public ITargetSettingsManager2 TargetSettingsMgr => LazyBag.Value.TargetSettingsMgrProvider.Value;
			public IEnumerable<UpdateParameters.IBindingTypeProvider> UpdateParameterAddressType => LazyBag.Value.UpdateParameterAddressTypeProvider.Value;

			/// <summary>
			/// Calls Create instead of reading Value, so the provider is asked anew at every call;
			/// the three TryCreate methods are the only members backed by non-shared providers.
			/// </summary>
			public IEnumerable<DataLocation.IDataLocationProvider>
				TryCreateDataLocationProviders()
				=> LazyBag.Value.DataLocationProvidersProvider.Create();

			public IEnumerable<IDiagnosticVariableFormPluginProvider>
				TryCreateDiagnosticVariableFormPluginProviders()
				=> LazyBag.Value.DiagnosticVariableFormPluginProvidersProvider.Create();

			public IEnumerable<IServerDiagnosticProvider>
				TryCreateServerDiagnosticProviders()
				=> LazyBag.Value.ServerDiagnosticProvidersProvider.Create();
		}

		/// <summary>
		/// Collects the provider properties that the component model fills; each is declared by an
		/// InjectSingleInstance or InjectMultipleInstances attribute giving its Shared and Optional
		/// flags.
		/// </summary>
		private class DependencyBag : PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable
		{
			/// <summary>
			/// Passes itself and its runtime type to the component model's injector in the
			/// constructor, so the provider properties, which have only private setters, are set as
			/// soon as LazyBag creates the bag.
			/// </summary>
			public DependencyBag()
				=> PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton
						.InjectDependencies(this, GetType());

			/// <summary>
			/// Shared = false pairs with the plain IMultipleInstancesProvider type, which
			/// Dependencies reads through Create rather than Value.
			/// </summary>
			[PELTELOR.ElreVia.Core.ComponentModel.InjectMultipleInstances(Shared = false, Optional = true)]
			public PELTELOR.ElreVia.Core.ComponentModel.IMultipleInstancesProvider<DataLocation.IDataLocationProvider> DataLocationProvidersProvider { get; private set; }

			/// <summary>
			/// Optional = false is used for every single-instance service except
			/// SeparatedDiagnosticVariableProvider.
			/// </summary>
			[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = false)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<DeviceBinding.IDeviceAdapterFactory> DeviceAdapterFactoryProvider { get; private set; }
			[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = false)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<DeviceBinding.IDeviceEditorWrapperFactory> DeviceEditorWrapperFactoryProvider { get; private set; }
			[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = false)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.DeviceObject.IDeviceRepository> DeviceRepositoryProvider { get; private set; }

			[PELTELOR.ElreVia.Core.ComponentModel.InjectMultipleInstances(Shared = false, Optional = true)]
			public PELTELOR.ElreVia.Core.ComponentModel.IMultipleInstancesProvider<IDiagnosticVariableFormPluginProvider> DiagnosticVariableFormPluginProvidersProvider { get; private set; }
			/// <summary>
			/// Shared = true pairs with ISharedMultipleInstancesProvider, whose Value returns the
			/// whole sequence.
			/// </summary>
			[PELTELOR.ElreVia.Core.ComponentModel.InjectMultipleInstances(Shared = true, Optional = true)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedMultipleInstancesProvider<IDiagnosticVariableSettings> DiagnosticVariableSettingsProvider { get; private set; }

			[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = false)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine3> EngineProvider { get; private set; }
			[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = false)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<CodeBase.CommonInterfaces.IEventManager> EventMgrProvider { get; private set; }

			[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = false)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<CdsObjectsHelper.Editors.IGroupEditorsManager> GroupEditorsMgrProvider { get; private set; }
			[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = false)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }

			[PELTELOR.ElreVia.Core.ComponentModel.InjectMultipleInstances(Shared = true, Optional = true)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedMultipleInstancesProvider<AdjustingMappings.IMappingAdjusterFactory> MappingAdjusterFactoriesProvider { get; private set; }
			[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = false)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<DeviceBinding.Mappings.IMappingVariableFactory> MappingVariableFactoryProvider { get; private set; }

			[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = false)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager8> ObjectMgrProvider { get; private set; }
			[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = false)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Options.IOptionStorage> OptionStorageProvider { get; private set; }
			[PELTELOR.ElreVia.Core.ComponentModel.InjectMultipleInstances(Shared = true, Optional = true)]
			[System.Obsolete("Legacy code. It was kept only to allow opening of old projects.")]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedMultipleInstancesProvider<PreventModification.IOverridePreventModificationProperty> OverridePreventModificationPropertyProvider { get; private set; }
			[PELTELOR.ElreVia.Core.ComponentModel.InjectMultipleInstances(Shared = true, Optional = true)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedMultipleInstancesProvider<PreventModification.IOverridePreventModification> OverridePreventModificationsProvider { get; private set; }
			[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = false)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PreventModification.IPreventObjectModification> PreventObjectModificationProvider { get; private set; }

			/// <summary>
			/// The one optional single-instance dependency; Dependencies exposes it as
			/// SeparatedDiagnosticVariableOrNull.
			/// </summary>
			[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = true)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<ISeparatedDiagnosticVariable> SeparatedDiagnosticVariableProvider { get; private set; }
			[PELTELOR.ElreVia.Core.ComponentModel.InjectMultipleInstances(Shared = false, Optional = true)]
			public PELTELOR.ElreVia.Core.ComponentModel.IMultipleInstancesProvider<IServerDiagnosticProvider> ServerDiagnosticProvidersProvider { get; private set; }
			[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = false)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IStoreDiagnosticVariable> StoreDiagnosticVariableProvider { get; private set; }

			[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = false)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager2> TargetSettingsMgrProvider { get; private set; }
			[PELTELOR.ElreVia.Core.ComponentModel.InjectMultipleInstances(Shared = true, Optional = true)]
			public PELTELOR.ElreVia.Core.ComponentModel.ISharedMultipleInstancesProvider<UpdateParameters.IBindingTypeProvider> UpdateParameterAddressTypeProvider { get; private set; }

			/// <summary>
			/// Left empty because nothing is derived from the injected providers; every service is
			/// read on demand through Dependencies.
			/// </summary>
			public void InjectionComplete()
			{ }
		}
	}
}
