/*
 * Gathers the services used by this namespace into one object whose properties are filled when the
 * object is constructed. Each property has a private setter and an injection attribute, and the
 * constructor hands the instance and its runtime type to the component model's injector. The
 * attribute kind decides the provider shape: single, multiple, any, or a specific instance named
 * by a GUID string. Shared and Optional flags vary per property. The class holds no logic of its
 * own beyond triggering injection.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DocExport;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
	/// <summary>Holds all dependencies of this namespace</summary>
	internal class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Construction and injection are a single step: by the time the constructor returns, the
		/// injector has been called for every attributed property.
		/// </summary>
		public DependencyBag()
		{
			// Passing GetType() rather than a fixed type means attributes declared on a derived
			// class would be processed too. The setters are private, so this call is the only path
			// shown that assigns the properties.
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		/// <summary>
		/// Required by IDependencyInjectable and left empty, because nothing here combines or
		/// checks the injected values after they arrive.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// In every declaration here, a Shared flag goes with an ISharedSingleInstanceProvider or
		/// ISharedMultipleInstancesProvider type, and a non-shared one goes with the plain provider
		/// type. Keep the flag and the property type in step when editing.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
		/// <summary>
		/// The online manager is requested as a shared single instance, like the message service
		/// above.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager3> OnlineMgrProvider { get; private set; }
		/// <summary>
		/// The two PLCopenXML services are non-shared single instances, so they use
		/// ISingleInstanceProvider rather than the shared provider type.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IPLCopenXMLExportService> PLCopenXMLExportServiceProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IPLCopenXMLImportService> PLCopenXMLImportServiceProvider { get; private set; }
		/// <summary>
		/// One of the providers flagged Optional; the flag is set per property, so it affects only
		/// how the injector treats this entry.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IJSONDocExport> JSONDocExporterProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IProjectInfoServices2> ProjectInfoServicesProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IProjectInfoObject> ProjectInfoObjectProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IManagedLibraryManager3> ManagedLibraryMgrProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<INativeXmlExportService2> NativeXmlExportServiceProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<INativeXmlImportService2> NativeXmlImportServiceProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IFolderObject> FolderObjectProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IUserManagement5> UserManagementProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IScriptDriverLibManObject> ScriptDriverLibManObjectProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IVersionCompatibilityManager2> VersionCompatibilityMgrProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IObjectAccessProperty> ObjectAccessPropertyProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IScriptEngine> ScriptEngineProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager30> LanguageModelMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }
		/// <summary>
		/// Multiple-instance providers stand for a set of implementations rather than one. Here the
		/// first two carry no flags, while the next three are marked Optional, and two of those are
		/// also Shared.
		/// </summary>
		[InjectMultipleInstances]
		public IMultipleInstancesProvider<IDocumentService> DocumentServicesProvider { get; private set; }
		[InjectMultipleInstances]
		public IMultipleInstancesProvider<IProjectArchiveService> ProjectArchiveServicesProvider { get; private set; }
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IProjectArchiveCategory> ProjectArchiveCategoriesProvider { get; private set; }
		[InjectMultipleInstances(Optional = true, Shared = true)]
		public ISharedMultipleInstancesProvider<IGeneratedObjectProtector> GeneratedObjectProtectorsProvider { get; private set; }
		[InjectMultipleInstances(Optional = true, Shared = true)]
		public ISharedMultipleInstancesProvider<IScriptObjectTextDocumentProvider> ScriptObjectTextDocumentProvidersProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IBuildProperty3> BuildPropertyProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IStandardCommand> CleanAllCommandProvider { get; private set; }
		/// <summary>
		/// From here on, many properties share the IObjectFactory type and the same Shared and
		/// Optional flags. Thirteen properties in total use this type, and in this class only their
		/// names tell them apart.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> PouObjectFactoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> DutObjectFactoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> InterfaceObjectFactoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> GvlObjectFactoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> MethodObjectFactoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> PropertyObjectFactoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> InterfaceMethodObjectFactoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> InterfacePropertyObjectFactoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> ActionObjectFactoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> TransitionObjectFactoryProvider { get; private set; }
		/// <summary>
		/// The only any-instance provider in the bag; its attribute carries neither a Shared nor an
		/// Optional flag.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<IImplementationObjectFactory> AnyImplementationObjectFactoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> ExternalFileObjectFactoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IProjectDiffService> ProjectDiffServiceProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> SpecialPouObjectFactoryProvider { get; private set; }
		/// <summary>
		/// Shared and required, unlike most of the factory providers around it.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompiledLibraryCreator> CompiledLibraryCreatorProvider { get; private set; }
		/// <summary>
		/// Optional multiple-instance provider without the Shared flag, like the archive categories
		/// above.
		/// </summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IOfflineBootApplicationFilesProvider> OfflineBootApplicationFilesProvidersProvider { get; private set; }
		/// <summary>
		/// Requests an implementation by the GUID string in the attribute instead of by type alone.
		/// It is the only IObjectFactory property here that carries such an identifier.
		/// </summary>
		[InjectSpecificInstance("{509905c1-389c-4ab0-9409-f430cb10cffe}", Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IObjectFactory> VarPersistentObjectFactoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }		
		/// <summary>
		/// A second GUID-specific request, for a message category, declared next to the shared
		/// message storage.
		/// </summary>
		[InjectSpecificInstance("{194B48A9-AB51-43ae-B9A9-51D3EDAADDF3}", Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IMessageCategory> MessageCategoryProvider { get; private set; }
    }
}
