/*
 * Gives the script-driver code one static access point to the platform's services, managers,
 * factories and commands. Every member first reads s_bag.Value, so one DependencyBag is built on
 * the first access to any member and then shared by all later calls. Properties hand back a
 * provider's Value, and methods named Create call the provider's Create or CreateFirst on each
 * call. The two TypeGuid properties read an identifier from the same provider that creates the
 * matching object. Apart from the lazy bag, no member holds state, and members need no particular
 * call order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DocExport;
using PELTELOR.ElreVia.External;
using PELTELOR.ElreVia.ExternalFileObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.ScriptEngine.LanguageModelInfo;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.WorkspaceObject;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.LanguageModelUtilities;

using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    /// <summary>
    /// Each member forwards in one line to a provider on the bag, so the behaviour of any service
    /// depends on DependencyBag rather than on this class.
    /// </summary>
    static class APEnvironment
    {
        ///<summary>Message Service</summary>
        public static IMessageServiceWithKeys MessageService
        {
            get
            {
                // Reading s_bag.Value here builds the DependencyBag if no member has been used
                // yet; the message service itself comes from the provider's Value.
                return s_bag.Value.MessageServiceProvider.Value;
            }
        }

        ///<summary>Online Manager</summary>
        public static IOnlineManager3 OnlineMgr
        {
            get
            {
                // Returns the provider's Value on every read; this class keeps no copy, so the
                // caller gets whatever the provider yields at that moment.
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }

        ///<summary>PLCopenXML Export Service</summary>
        public static IPLCopenXMLExportService CreatePLCopenXMLExportService()
        {
            // Unlike the properties, Create methods go to the provider's Create on every call
            // instead of reading its Value.
            return s_bag.Value.PLCopenXMLExportServiceProvider.Create();
        }

        ///<summary>PLCopenXML Import Service</summary>
        public static IPLCopenXMLImportService CreatePLCopenXMLImportService()
        {
            // Follows the same pattern as the export service: each call of this method makes one
            // call to the import provider's Create.
            return s_bag.Value.PLCopenXMLImportServiceProvider.Create();
        }

        ///<summary>The JSONDocExporter for exporting docs from code to a JSON file</summary>
        public static IJSONDocExport JSONDocExporterOrNull
        {
            get
            {
                // The OrNull suffix is only in the name: the getter adds no null check and returns
                // the provider's Value unchanged.
                return s_bag.Value.JSONDocExporterProvider.Value;
            }
        }

        ///<summary>Project Information Service</summary>
        public static IProjectInfoServices2 ProjectInfoServices
        {
            get
            {
                return s_bag.Value.ProjectInfoServicesProvider.Value;
            }
        }

        ///<summary>Creates a new project information object.</summary>
        public static IProjectInfoObject CreateProjectInfoObject()
        {
            // Goes through the bag on every call, with no caching in this class.
            return s_bag.Value.ProjectInfoObjectProvider.Create();
        }

        ///<summary>Object Manager</summary>
        public static IObjectManager20 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        ///<summary>Managed Library Manager</summary>
        public static IManagedLibraryManager3 CreateManagedLibraryMgr()
        {
            // Same Create pattern: whatever the provider's Create returns is handed to the caller
            // as is.
            return s_bag.Value.ManagedLibraryMgrProvider.Create();
        }

        ///<summary>Native XML Export Service</summary>
        public static INativeXmlExportService2 CreateNativeXmlExportService()
        {
            return s_bag.Value.NativeXmlExportServiceProvider.Create();
        }

        ///<summary>Native XML Import Service</summary>
        public static INativeXmlImportService2 CreateNativeXmlImportService()
        {
            return s_bag.Value.NativeXmlImportServiceProvider.Create();
        }

        ///<summary>Creates a folder object.</summary>
        public static IFolderObject CreateFolderObject()
        {
            return s_bag.Value.FolderObjectProvider.Create();
        }

        ///<summary>User Management</summary>
        public static UserManagement.IUserManagement5 UserManagement
        {
            get
            {
                // Common.Checkers builds its checker dictionary once from this service's
                // GetAllPermissionCheckerFactories.
                return s_bag.Value.UserManagementProvider.Value;
            }
        }

        ///<summary>Script Driver LibManObject</summary>
        public static IScriptDriverLibManObject ScriptDriverLibManObject
        {
            get
            {
                return s_bag.Value.ScriptDriverLibManObjectProvider.Value;
            }
        }

        ///<summary>Version Compatibility Manager</summary>
        public static IVersionCompatibilityManager2 VersionCompatibilityMgrOrNull
        {
            get
            {
                // Passes the provider's Value through unchanged, with no fallback in this getter.
                return s_bag.Value.VersionCompatibilityMgrProvider.Value;
            }
        }

        ///<summary>Creates an object access property object.</summary>
        public static IObjectAccessProperty CreateObjectAccessProperty()
        {
            return s_bag.Value.ObjectAccessPropertyProvider.Create();
        }

        ///<summary>Returns the ObjectType of the object access properties.</summary>
        public static Guid ObjectAccessPropertyTypeGuid
        {
            get
            {
                // Reads TypeGuid from the same provider that CreateObjectAccessProperty uses, so
                // the identifier and the created objects come from one source.
                return s_bag.Value.ObjectAccessPropertyProvider.TypeGuid;
            }
        }

        ///<summary>Engine</summary>
        public static IEngine2 Engine
        {
            get
            {
                // Common.Projects and Common.CommandManager read through this property, so both
                // depend on the engine provider of the bag.
                return s_bag.Value.EngineProvider.Value;
            }
        }

        ///<summary>The script engine</summary>
        public static IScriptEngine ScriptEngine
        {
            get
            {
                return s_bag.Value.ScriptEngineProvider.Value;
            }
        }

        ///<summary>The language model manager</summary>
        public static ILanguageModelManager30 LanguageModelMgr
        {
            get
            {
                // Common.EnforceAllProjectsLoaded polls PendingLibrariesInLoadQueue on this
                // manager and uses LanguageModelUtilities to drain it.
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }

        ///<summary>The language model utilities</summary>
        public static ILanguageModelUtilities LanguageModelUtilities
        {
            get
            {
                // Common.EnforceAllProjectsLoaded casts this object's PreCompileUtils to
                // IPreCompileUtilities6.
                return s_bag.Value.LanguageModelUtilitiesProvider.Value;
            }
        }

        ///<summary>Creates the first available document service.</summary>
        public static IDocumentService CreateFirstDocumentService()
        {
            // CreateFirst picks one service from the provider; the provider decides which one
            // counts as first, not this method.
            return s_bag.Value.DocumentServicesProvider.CreateFirst();
        }

        ///<summary>Creates the first available project archive service.</summary>
        public static IProjectArchiveService CreateFirstProjectArchiveService()
        {
            // Same CreateFirst forwarding as the document service, here for project archive
            // services.
            return s_bag.Value.ProjectArchiveServicesProvider.CreateFirst();
        }

        ///<summary>Returns all project archive categories.</summary>
        public static IEnumerable<IProjectArchiveCategory> CreateProjectArchiveCategories()
        {
            // Returns the provider's sequence as is, so any filtering or ordering is left to the
            // caller.
            return s_bag.Value.ProjectArchiveCategoriesProvider.Create();
        }

        ///<summary>The object protectors for generated objects.</summary>
        public static IEnumerable<IGeneratedObjectProtector> GeneratedObjectProtectors
        {
            get
            {
                // Sequence properties return the provider's Value; this getter does not copy or
                // filter it.
                return s_bag.Value.GeneratedObjectProtectorsProvider.Value;
            }
        }

        ///<summary>All IScriptObjectTextDocumentProviders</summary>
        public static IEnumerable<IScriptObjectTextDocumentProvider> ScriptObjectTextDocumentProviders
        {
            get
            {
                return s_bag.Value.ScriptObjectTextDocumentProvidersProvider.Value;
            }
        }

        ///<summary>Creates a new build property object.</summary>
        public static IBuildProperty3 CreateBuildProperty()
        {
            // Each call reaches the provider's Create again instead of reusing an earlier result.
            return s_bag.Value.BuildPropertyProvider.Create();
        }

        ///<summary>The compiler version manager</summary>
        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get
            {
                return s_bag.Value.CompilerVersionMgrProvider.Value;
            }
        }

        ///<summary>Option Storage</summary>
        public static IOptionStorage OptionStorage
        {
            get
            {
                return s_bag.Value.OptionStorageProvider.Value;
            }
        }

        ///<summary>Creates the CleanAll command.</summary>
        public static IStandardCommand CreateCleanAllCommand()
        {
            return s_bag.Value.CleanAllCommandProvider.Create();
        }

        ///<summary>Gets the command type guid of the CleanAll command.</summary>
        public static Guid CleanAllCommandTypeGuid
        {
            get
            {
                // Uses the same provider as CreateCleanAllCommand, but reads TypeGuid instead of
                // calling Create.
                return s_bag.Value.CleanAllCommandProvider.TypeGuid;
            }
        }

        ///<summary>POU Object Factory</summary>
        public static IObjectFactory PouObjectFactoryOrNull
        {
            get
            {
                // All factory properties follow this OrNull pattern: the getter passes the
                // provider's Value through unchanged and adds no fallback when it is absent.
                return s_bag.Value.PouObjectFactoryProvider.Value;
            }
        }

        ///<summary>DUT Object Factory</summary>
        public static IObjectFactory DutObjectFactoryOrNull
        {
            get
            {
                return s_bag.Value.DutObjectFactoryProvider.Value;
            }
        }

        ///<summary>GVL Object Factory</summary>
        public static IObjectFactory GvlObjectFactoryOrNull
        {
            get
            {
                return s_bag.Value.GvlObjectFactoryProvider.Value;
            }
        }

        ///<summary>Interface Object Factory</summary>
        public static IObjectFactory InterfaceObjectFactoryOrNull
        {
            get
            {
                return s_bag.Value.InterfaceObjectFactoryProvider.Value;
            }
        }

        ///<summary>Method Object Factory</summary>
        public static IObjectFactory MethodObjectFactoryOrNull
        {
            get
            {
                return s_bag.Value.MethodObjectFactoryProvider.Value;
            }
        }

        ///<summary>Property Object Factory</summary>
        public static IObjectFactory PropertyObjectFactoryOrNull
        {
            get
            {
                return s_bag.Value.PropertyObjectFactoryProvider.Value;
            }
        }

        ///<summary>Interface Method Object Factory</summary>
        public static IObjectFactory InterfaceMethodObjectFactoryOrNull
        {
            get
            {
                return s_bag.Value.InterfaceMethodObjectFactoryProvider.Value;
            }
        }

        ///<summary>Interface Property Object Factory</summary>
        public static IObjectFactory InterfacePropertyObjectFactoryOrNull
        {
            get
            {
                return s_bag.Value.InterfacePropertyObjectFactoryProvider.Value;
            }
        }

        ///<summary>Action Object Factory</summary>
        public static IObjectFactory ActionObjectFactoryOrNull
        {
            get
            {
                return s_bag.Value.ActionObjectFactoryProvider.Value;
            }
        }

        ///<summary>Transition Object Factory</summary>
        public static IObjectFactory TransitionObjectFactoryOrNull
        {
            get
            {
                return s_bag.Value.TransitionObjectFactoryProvider.Value;
            }
        }

        ///<summary>Creates an implementation object factory by guid.</summary>
        public static IImplementationObjectFactory CreateImplementationObjectFactory(Guid typeGuid)
        {
            // The only member that takes an argument; typeGuid goes straight to the provider's
            // Create, which decides the implementation object factory that is returned.
            return s_bag.Value.AnyImplementationObjectFactoryProvider.Create(typeGuid);
        }

        ///<summary>External File Object Factory</summary>
        public static IObjectFactory ExternalFileObjectFactoryOrNull
        {
            get
            {
                return s_bag.Value.ExternalFileObjectFactoryProvider.Value;
            }
        }

        /// <summary>
        /// The project diff service.
        /// </summary>
        public static IProjectDiffService ProjectDiffServiceOrNull
        {
            get
            {
                // Passes the provider's Value through; the getter itself neither checks nor
                // substitutes a missing service.
                return s_bag.Value.ProjectDiffServiceProvider.Value;
            }
        }

        /// <summary>
        /// The special POU object factory.
        /// </summary>
        public static IObjectFactory SpecialPouObjectFactoryOrNull
        {
            get
            {
                return s_bag.Value.SpecialPouObjectFactoryProvider.Value;
            }
        }

        /// <summary>
        /// Provides the means to create a compiled libary.
        /// </summary>
        public static ICompiledLibraryCreator CompiledLibraryCreator
        {
            get
            {
                // Same Value forwarding as the other service properties.
                return s_bag.Value.CompiledLibraryCreatorProvider.Value;
            }
        }

        ///<summary>Creates the offline boot application files provider objects.</summary>
        public static IEnumerable<OnlineCommands.IOfflineBootApplicationFilesProvider> CreateOfflineBootApplicationFilesProviders()
        {
            // The namespace is written out here, so the element type is the one from
            // OnlineCommands.
            return s_bag.Value.OfflineBootApplicationFilesProvidersProvider.Create();
        }

        ///<summary>MessageStorage</summary>
        public static IMessageStorage MessageStorage
        { get { return s_bag.Value.MessageStorageProvider.Value; } }

        ///<summary>The standard message category for scripting messages.</summary>
        public static IMessageCategory ScriptingMessageCategory
        { get { return s_bag.Value.MessageCategoryProvider.Value; } }

        /// <summary>
        /// The object factory for VAR_PERSISTENT objects.
        /// </summary>
        public static IObjectFactory VarPersistentObjectFactoryOrNull
        {
            get
            {
                // Same pass-through as the other factory properties.
                return s_bag.Value.VarPersistentObjectFactoryProvider.Value;
            }
        }

        /// <summary>
        /// A Lazy built from a factory with no thread-safety mode uses ExecutionAndPublication, so
        /// concurrent first accesses still build only one DependencyBag. If its constructor throws,
        /// that exception is cached and rethrown on every later access to any member.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
