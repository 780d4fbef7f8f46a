/*
 * Gives the plug-in's code static access to the services it uses, all taken from one DependencyBag
 * built on first use. Properties return the Value of a shared provider, while the Create and
 * TryCreate methods ask a provider for an instance on every call. No member caches a service
 * itself, so each access goes back through the bag's provider.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.WorkspaceObject;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Gives access to the services injected into this plug-in.
	/// </summary>
	internal static class APEnvironment
	{
		/// <summary>
		/// Lazy defers building the bag, and with it dependency injection, until the first member
		/// is used; this constructor uses the default ExecutionAndPublication mode, so concurrent
		/// first callers still build only one bag.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IMessageServiceWithKeys MessageService
		{
			// Reads Value on a shared provider, as every property here does, instead of calling
			// Create as the factory-style methods below do.
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		public static IRefactoringService RefactoringService
		{
			get { return s_bag.Value.RefactoringServiceProvider.Value; }
		}

		public static IVersion CreateVersionImpl()
		{
			// Create is called on every call of this method; the result is never stored here.
			return s_bag.Value.VersionImplProvider.Create();
		}

		public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory()
		{
			return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
		}

		public static IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static ILibraryLoader6 LibraryLoader
		{
			get { return s_bag.Value.LibraryLoaderProvider.Value; }
		}

		public static IOptionStorage OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

		public static IGenericValueFactory CreateGenericValueFactory()
		{
			return s_bag.Value.GenericValueFactoryProvider.Create();
		}

		public static IEngine3 Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IWorkspaceObject CreateWorkspaceObject()
		{
			return s_bag.Value.WorkspaceObjectProvider.Create();
		}

		public static ILanguageModelManager22 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}

		public static ISFCLocalizer TryCreateLocalizer(Guid typeGuid)
		{
			// The type GUID picks which localizer the any-instance provider should try to create.
			return s_bag.Value.AnyLocalizerProvider.TryCreate(typeGuid);
		}

		public static IEnumerable<ISFCAttributeFactory> SFCAttributeFactories
		{
			// The provider is injected with Optional = true, so callers should not assume any
			// factories are present.
			get { return s_bag.Value.SFCAttributeFactoriesProvider.Value; }
		}

		public static ILocalizationManager LocalizationManagerOrNull
		{
			// Its provider is the only single-instance one injected with Optional = true, which
			// the OrNull in the name reflects.
			get { return s_bag.Value.LocalizationManagerProvider.Value; }
		}

		public static IEnumerable<IPLCopenXMLAddDataReaderSFC> AddDataReaders
		{
			get { return s_bag.Value.AddDataReadersProvider.Value; }
		}

		public static IEnumerable<IPLCopenXMLAddDataProviderSFC> AddDataProviders
		{
			get { return s_bag.Value.AddDataProvidersProvider.Value; }
		}
	}
}
