/*
 * Holds the service providers that APEnvironment reads. The constructor hands the new object to
 * the ComponentModel singleton, which fills the properties according to their Inject attributes.
 * Properties marked Shared = true have shared provider types, and APEnvironment reads their Value.
 * The others have ISingleInstanceProvider or IAnyInstanceProvider types and are used through
 * Create or TryCreate. The setters are private, so injection during construction is the only way
 * these properties get set.
 */
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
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
	/// Holds the providers of the services used by this plug-in.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// GetType() is passed together with this, so injection is driven by the attributes of
			// the runtime type.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Part of IDependencyInjectable; nothing has to happen after injection, so the body is
		/// empty.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Shared = true goes with an ISharedSingleInstanceProvider, whose Value APEnvironment
		/// returns.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		/// <summary>
		/// Has no Shared flag and so gets a plain ISingleInstanceProvider, which APEnvironment uses
		/// through Create.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVersion> VersionImplProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILibraryLoader6> LibraryLoaderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IGenericValueFactory> GenericValueFactoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IWorkspaceObject> WorkspaceObjectProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		/// <summary>
		/// An any-instance provider: APEnvironment passes a type GUID to TryCreate to choose which
		/// implementation to create.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<ISFCLocalizer> AnyLocalizerProvider { get; private set; }

		/// <summary>
		/// Optional multiple-instance injection; the same form is used for both PLCopenXML add-data
		/// collections below.
		/// </summary>
		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<ISFCAttributeFactory> SFCAttributeFactoriesProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

		/// <summary>
		/// The only single-instance injection marked Optional = true.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider { get; private set; }

		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<IPLCopenXMLAddDataReaderSFC> AddDataReadersProvider { get; private set; }

		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<IPLCopenXMLAddDataProviderSFC> AddDataProvidersProvider { get; private set; }
	}
}
