/*
 * Publishes project-related objects and types to scripts, creates script wrappers for projects,
 * objects and text documents, and attaches capability extensions to script objects based on their
 * stored object type. ScriptDriverProjects is the driver, and its constructor stores itself in a
 * static Instance. ScriptUserManagement later uses that Instance to build project wrappers, so the
 * driver must be constructed first. ScriptProjectExtender reads an object's metadata stub and, for
 * most capabilities, yields either a real extension or a "no" marker, caching which text-document
 * provider matches each object-type combination. ScriptUserManagement keeps one weakly referenced
 * instance per project handle, dropped when the project closes, and its user list and permission
 * wrappers query the environment's user management on every access.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.ExternalFileObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DocExport;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.ScriptDriverProjects {
	#region ScriptDriverProject
	[TypeGuid("{95F453E2-5021-47f5-9D35-2DABA2439B66}")]
	public class ScriptDriverProjects : IScriptDriver, IScriptDriverProjects3, IScriptDriverProjects2, IScriptDriverProjects {
		/// <summary>
		/// Set by the constructor, so it holds the most recently constructed driver and stays null
		/// until one exists.
		/// </summary>
		internal static ScriptDriverProjects Instance;
		public ScriptDriverProjects() {
			Instance = this;
		}
		/// <summary>
		/// Objects published here become global names in the script. "projects", ArchiveCategories
		/// and ImplementationLanguages are existing singleton instances. SV_DEV and SV_POU are
		/// plain Guid values. All the other names are .NET types prepared by the script engine, so
		/// scripts can refer to them by these names.
		/// </summary>
		public void OnDriverLoad(IScriptExecutor executor) {
			executor.ProvideObjectForScript("projects", ScriptProjects.Instance);
			executor.ProvideObjectForScript("ExportReporter", APEnvironment.ScriptEngine.PrepareType(typeof(IExportReporter)));
			executor.ProvideObjectForScript("ImportReporter", APEnvironment.ScriptEngine.PrepareType(typeof(IImportReporter)));
			executor.ProvideObjectForScript("ConflictResolve", APEnvironment.ScriptEngine.PrepareType(typeof(PLCopenXML.ConflictResolve)));
			executor.ProvideObjectForScript("NativeExportReporter", APEnvironment.ScriptEngine.PrepareType(typeof(INativeExportReporter)));
			executor.ProvideObjectForScript("NativeImportFilter", APEnvironment.ScriptEngine.PrepareType(typeof(NativeImportFilter)));
			executor.ProvideObjectForScript("NativeImportResult", APEnvironment.ScriptEngine.PrepareType(typeof(NativeImportResult)));
			executor.ProvideObjectForScript("NativeImportHandler", APEnvironment.ScriptEngine.PrepareType(typeof(INativeImportHandler)));
			executor.ProvideObjectForScript("NativeImportResolve", APEnvironment.ScriptEngine.PrepareType(typeof(NativeImportResolve)));
			executor.ProvideObjectForScript("ObjectPermissionKind", APEnvironment.ScriptEngine.PrepareType(typeof(ObjectPermissionKind)));
			executor.ProvideObjectForScript("PermissionState", APEnvironment.ScriptEngine.PrepareType(typeof(UserManagement.PermissionState)));
			executor.ProvideObjectForScript("Version", APEnvironment.ScriptEngine.PrepareType(typeof(Version)));
			executor.ProvideObjectForScript("DateTime",APEnvironment.ScriptEngine.PrepareType(typeof(DateTime)));
			executor.ProvideObjectForScript("VersionUpdateFlags", APEnvironment.ScriptEngine.PrepareType(typeof(VersionCompatibilityManager.VersionUpdateFlags)));
			executor.ProvideObjectForScript("ArchiveCategories", ScriptProjectArchiveCategories.Instance);
			executor.ProvideObjectForScript("ImplementationLanguages", ScriptImplementationLanguages.Instance);
			executor.ProvideObjectForScript("PouType", APEnvironment.ScriptEngine.PrepareType(typeof(PouType)));
			executor.ProvideObjectForScript("DutType", APEnvironment.ScriptEngine.PrepareType(typeof(DutType)));
			executor.ProvideObjectForScript("ReferenceMode", APEnvironment.ScriptEngine.PrepareType(typeof(ReferenceMode)));
			executor.ProvideObjectForScript("AutoUpdateMode", APEnvironment.ScriptEngine.PrepareType(typeof(PELTELOR.ElreVia.Core.External.AutoUpdateMode)));
			executor.ProvideObjectForScript("SV_DEV", Common.GUID_SV_DEV);
			executor.ProvideObjectForScript("SV_POU", Common.GUID_SV_POU);
			executor.ProvideObjectForScript("KindOfTask", APEnvironment.ScriptEngine.PrepareType(typeof(PELTELOR.ElreVia.TaskConfig.KindOfTask)));
			executor.ProvideObjectForScript("ComparisonFlags", APEnvironment.ScriptEngine.PrepareType(typeof(ComparisonFlags)));
			executor.ProvideObjectForScript("ObjectDifferences", APEnvironment.ScriptEngine.PrepareType(typeof(ObjectDifferences)));
			executor.ProvideObjectForScript("SpecialPouType", APEnvironment.ScriptEngine.PrepareType(typeof(SpecialPouType)));
			executor.ProvideObjectForScript("PromptAbsolutePath", APEnvironment.ScriptEngine.PrepareType(typeof(PromptAbsolutePath)));
			executor.ProvideObjectForScript("PromptOverwriteResult", APEnvironment.ScriptEngine.PrepareType(typeof(PELTELOR.ElreVia.ProjectArchive.PromptOverwriteResult)));
			executor.ProvideObjectForScript("Formatting", APEnvironment.ScriptEngine.PrepareType(typeof(Formatting)));
		}
		
		/// <summary>
		/// Each call builds a new ScriptObject and returns its Extender, through which
		/// ScriptProjectExtender supplies the object's extensions.
		/// </summary>
		public IExtendedObject<IScriptObject> CreateScriptObject(IExtendedObject<IScriptProject> project, Guid guid) {
			ScriptObject scriptObject = new ScriptObject(project, guid);
			return scriptObject.Extender;
		}

		/// <summary>
		/// Builds a new wrapper from a project handle on each call. ScriptUserManagement.project
		/// relies on this overload.
		/// </summary>
		public IExtendedObject<IScriptProject> CreateScriptProject(int project) {
			return new ScriptProject(project).Extender;
		}
		
		public IExtendedObject<IScriptProject> CreateScriptProject(IProject project) {
			return new ScriptProject(project).Extender;
		}
		
		/// <summary>
		/// Returns the primary field held by the ScriptProjects singleton, not a newly created
		/// wrapper.
		/// </summary>
		public IExtendedObject<IScriptProject> PrimaryScriptProject {
			get { return ScriptProjects.Instance.primary; }
		}
		
		public IScriptProjectArchiveCategories ArchiveCategories {
			get { return ScriptProjectArchiveCategories.Instance; }
		}
		
		public IScriptTextDocument CreateScriptTextDocument(IScriptTextDocumentSource source) {
			return new ScriptTextDocument(source);
		}
		
		/// <summary>
		/// Combines CreateTextDocumentSource with the single-argument overload, so the read-only
		/// choice works the same way in both.
		/// </summary>
		public IScriptTextDocument CreateScriptTextDocument(IScriptObject baseObject, TextDocumentGetter getter, bool bReadOnly = false) {
			return new ScriptTextDocument(CreateTextDocumentSource(baseObject, getter, bReadOnly));
		}
		
		/// <summary>
		/// Passing true gives a ReadonlyScriptTextDocumentSource. The default of false gives a
		/// DefaultScriptTextDocumentSource.
		/// </summary>
		public IScriptTextDocumentSource CreateTextDocumentSource(IScriptObject baseObject, TextDocumentGetter getter, bool bReadOnly = false) {
			if (bReadOnly) {
				return new ReadonlyScriptTextDocumentSource(baseObject, getter);
			}
			return new DefaultScriptTextDocumentSource(baseObject, getter);
		}
	}
	#endregion
	
	#region ScriptProjectExtender
	/// <summary>
	/// Attaches capability extensions to ScriptObject and ScriptProject instances, choosing each
	/// one from the object's metadata stub and its position in the project tree.
	/// </summary>
	[TypeGuid("{541bf3dd-28b8-4415-95d5-ce3e5fed832f}")]
	public class ScriptProjectExtender : IObjectExtender {
		
		public IEnumerable<Type> ExtendableTypes {
			get {
				yield return typeof(IScriptObject);
				yield return typeof(IScriptProject);
			}
		}
		
		/// <summary>
		/// Shared by every call and keyed by the object type plus its embedded types. A null
		/// provider is cached too, so objects with no matching provider skip the provider scan on
		/// later lookups.
		/// </summary>
		internal static readonly Dictionary<ElreviaObjectComparerKey, IScriptObjectTextDocumentProvider> s_cache = new Dictionary<ElreviaObjectComparerKey, IScriptObjectTextDocumentProvider>();
		
		/// <summary>
		/// Runs as a lazy iterator, so the stub lookup happens only when enumeration starts. The
		/// two blocks are independent: a ScriptObject gets the object extensions, a ScriptProject
		/// gets the root extensions, and any other base object yields nothing.
		/// </summary>
		public IEnumerable<object> GetExtensions<T>(IExtendedObject<T> extendedObject) where T : IBaseObject<T> {
			{
				ScriptObject scriptObject = extendedObject.BaseObject as ScriptObject;
				if (scriptObject != null) {
					// The stub's ObjectType and EmbeddedObjectTypes drive every type check below.
					IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(scriptObject.handle, scriptObject.guid);
					
					//ProjectInfoObject
					if (IsProjectInfoObject(stub)) {
						// Exactly one of each extension/marker pair is yielded, so a script can
						// always ask for either form of the capability.
						yield return new ScriptProjectInfo(scriptObject);
					} else { 
						yield return ScriptNoProjectInfoMarker.INSTANCE;
					}
					
					//ApplicationObject
					if (IsApplicationObject(stub)) {
						yield return new ScriptApplication(scriptObject);
					} else {
						yield return NoScriptApplicationObject.INSTANCE;
					}
					
					// Two objects with the same object type and the same embedded types share one
					// cache entry and therefore one provider.
					ElreviaObjectComparerKey key = new ElreviaObjectComparerKey(stub.ObjectType, stub.EmbeddedObjectTypes);
					IScriptObjectTextDocumentProvider provider;
					// The first provider in enumeration order that recognizes the types wins. If
					// none does, provider stays null and that null is cached.
					if (!s_cache.TryGetValue(key, out provider)) {
						foreach (IScriptObjectTextDocumentProvider candidate in APEnvironment.ScriptObjectTextDocumentProviders) {
							if (candidate.Recognizes(stub.ObjectType, stub.EmbeddedObjectTypes)) {
								provider = candidate;
								break;
							}
						}
						s_cache[key] = provider;
					}
					// Both documents stay null when there is no provider, which leads to the
					// non-textual case below.
					IScriptTextDocument decl = null;
					IScriptTextDocument impl = null;
					if (provider != null) {
						provider.GetTextDocuments(stub, scriptObject, out decl, out impl);
					}
					// The four null/non-null combinations map to four extensions. For example, a
					// declaration with no implementation yields ScriptTextualDeclarationObject.
					if (decl == null && impl == null) {
						yield return ScriptNonTextualObject.Singleton;
					} else if (decl != null && impl == null) {
						yield return new ScriptTextualDeclarationObject(decl);
					} else if (decl == null && impl != null) {
						yield return new ScriptTextualImplementationObject(impl);
					} else {
						yield return new ScriptTextualDeclarationImplementationObject(decl, impl);
					}
					
					// Walks up past folder nodes. For an object in a folder inside a POU,
					// effectiveNode ends at the POU. It becomes null if the walk passes the top of
					// the tree or PSNode itself is null.
					IPSNode effectiveNode = scriptObject.PSNode;
					while (effectiveNode != null && effectiveNode.IsFolder) {
						effectiveNode = effectiveNode.ParentNode;
					}
					
					//effective node is the project root or an application
					if (effectiveNode == null || typeof(IApplicationObject).IsAssignableFrom(effectiveNode.ObjectType)) {
						yield return new ScriptIecLanguageObjectContainerObject(scriptObject);
					} else if (typeof(IPOUObject).IsAssignableFrom(effectiveNode.ObjectType) 
					           || typeof(GVLObject.IGVLObject).IsAssignableFrom(effectiveNode.ObjectType)
					           || typeof(InterfaceObject.IInterfaceObject).IsAssignableFrom(effectiveNode.ObjectType)) {
						yield return new ScriptIecLanguageMemberContainer(scriptObject);
					}
					
					//ExternalFileObject
					if (ScriptExternalFileObjectMarker<IScriptObject>.IsFileObject(scriptObject)) {
						yield return new ScriptExternalFileObject(scriptObject);
					} else {
						yield return ScriptExternalFileObjectMarker<IScriptObject>.Instance;
					}
					// Checks effectiveNode rather than the object itself, so a folder takes on the
					// file-container ability of the node that encloses it.
					if (ScriptExternalFileObjectMarker<IScriptTreeObject>.CanContainFileObject(effectiveNode)) {
						yield return new ScriptExternalFileObjectContainer(scriptObject);
					}
					
					//TaskConfigObject
					if (typeof(ITaskConfigObject).IsAssignableFrom(stub.ObjectType)) {
						yield return new ScriptTaskConfigObject(scriptObject);
					} else {
						yield return NoTaskConfigObject.SINGLETON;
					}
					if (typeof(ITaskObject).IsAssignableFrom(stub.ObjectType)) {
						yield return new ScriptTaskObject(scriptObject);
					} else {
						yield return NoTaskObject.SINGLETON;
					}
					
					//TransientObject
					if (typeof(ITransientObject).IsAssignableFrom(stub.ObjectType)) {
						yield return ScriptTransientObjectMarker.SINGLETON;
					} else {
						yield return ScriptNoTransientObjectMarker.SINGLETON;
					}
				}
			}
			
			{
				ScriptProject project = extendedObject.BaseObject as ScriptProject;
				if (project != null) {
					// Every project gets the root object container. The file container depends on
					// CanContainFileObject(null), the same null the object branch uses for the
					// tree root.
					yield return new ScriptIecLanguageObjectContainerRoot(project);
					if (ScriptExternalFileObjectMarker<IScriptTreeObject>.CanContainFileObject(null)) {
						yield return new ScriptExternalFileObjectContainer(project);
					}
				}
			}
		}
		
		private static bool IsProjectInfoObject(IMetaObjectStub stub) {
			return typeof(IProjectInfoObject).IsAssignableFrom(stub.ObjectType);
		}		
		
		private static bool IsApplicationObject(IMetaObjectStub stub) {
			return typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType);
		}
	}
	#endregion

	#region ScriptUserManagement
	/// <summary>
	/// Script view of a project's user management. It is identified only by the project handle, and
	/// sessions, users and groups are fetched from the environment when they are used.
	/// </summary>
	public class ScriptUserManagement : IScriptUserManagement, IComparable<ScriptUserManagement>, IEquatable<ScriptUserManagement> {
		
		internal readonly int Handle;
		/// <summary>
		/// The lists are created on first use of users, groups or logged_on_user and then reused by
		/// this instance.
		/// </summary>
		internal readonly Lazy<ScriptUserList> UserList;
		internal readonly Lazy<ScriptGroupList> GroupList;
		
		#region constructor
		private ScriptUserManagement(int handle) {
			Handle = handle;
			UserList = new Lazy<ScriptUserList>(() => {
			                                    	return new ScriptUserList(this);          
			                                    });
			GroupList = new Lazy<ScriptGroupList>(() => {
			                                    	return new ScriptGroupList(this);          
			                                    });
		}
		#endregion
		
		#region static
		/// <summary>
		/// Maps project handles to weak references. An entry can outlive its target after garbage
		/// collection, and Get refills it.
		/// </summary>
		private static readonly Dictionary<int, WeakReference> s_userManagement = new Dictionary<int, WeakReference>();
		/// <summary>
		/// Returns the live instance for the handle or creates one. The ProjectClosed handler is
		/// attached only when the map is empty, so it is subscribed once. Example: for handle 5
		/// with an empty map, the handler is subscribed and an entry is added. A later handle 7
		/// finds a count of 1 and does not subscribe again. If the entry for handle 5 exists but
		/// its target was collected, the existing WeakReference is retargeted instead of replaced.
		/// </summary>
		internal static ScriptUserManagement Get(ScriptProject project) {
			WeakReference reference;
			if (s_userManagement.TryGetValue(project.handle, out reference)) {
				ScriptUserManagement tmp = reference.Target as ScriptUserManagement;
				if (tmp != null) {
					return tmp;
				}
			}
			ScriptUserManagement usermgr = new ScriptUserManagement(project.handle);
			if (s_userManagement.Count == 0) {
				APEnvironment.ObjectMgr.ProjectClosed += new ProjectClosedEventHandler(ObjectManagerProjectClosed);
			}
			if (reference == null) {
				s_userManagement[project.handle] = new WeakReference(usermgr);	
			} else {
				reference.Target = usermgr;
			}
			return usermgr;
		}
		
		/// <summary>
		/// Dropping the last entry unsubscribes the handler, so the next Get re-subscribes it.
		/// </summary>
		private static void ObjectManagerProjectClosed(object sender, ProjectClosedEventArgs e) {
			s_userManagement.Remove(e.ProjectHandle);
			if (s_userManagement.Count == 0) {
				APEnvironment.ObjectMgr.ProjectClosed -= ObjectManagerProjectClosed;
			}
		}
		#endregion
		
		#region UserManagement.ISession
		/// <summary>
		/// Resolved from the handle on each access, so login and logout always act on the current
		/// session.
		/// </summary>
		private UserManagement.ISession Session {
			get { return APEnvironment.UserManagement.GetSession(Handle); }
		}
		public void login(string username, string password) {
			Session.Login(username, password);
		}
		public void logout() {
			Session.Logout();
		}
		#endregion
		
		#region ScriptUserManagement Private ScriptDemo
		public IExtendedObject<IScriptProject> project {
			get { return ScriptDriverProjects.Instance.CreateScriptProject(Handle); }
		}
		public IScriptUserList users {
			get { return UserList.Value; }
		}
		public IScriptGroupList groups {
			get { return GroupList.Value; }
		}
		public IScriptUser logged_on_user {
			// Looks up the session's logged-on user id in the user list. The indexer returns null
			// when the list has no such user.
			get { return UserList.Value[Session.LoggedOnUserId]; }
		}
		public DateTime login_time {
			get { return Session.LoginTime; }
		}
		#endregion
		
		#region Equality, Comparision
		/// <summary>
		/// Equality, hashing and ordering depend only on Handle. Two instances for handles 3 and 5
		/// compare as -1, and any instance compares as greater than null.
		/// </summary>
		public override int GetHashCode() {
			return Handle;
		}
		public override bool Equals(object obj) {
			return Equals(obj as ScriptUserManagement);
		}
		public bool Equals(ScriptUserManagement other) {
			return CompareTo(other) == 0;
		}
		public int CompareTo(ScriptUserManagement other) {
			if (this == other) {
				return 0;
			}
			if (other == null) {
				return 1;
			}
			return Handle.CompareTo(other.Handle);
		}
		public override string ToString() {
			return string.Format("UserManagement({0})", Handle);
		}
		#endregion
		
		#region IScriptUserMgr
		/// <summary>
		/// True only when the Guid is a key of Common.Checkers, which is the same key set that
		/// ScriptPermissionTypes enumerates.
		/// </summary>
		public bool check_available(Guid type) {
			return Common.Checkers.Value.ContainsKey(type);
		}
		public IScriptPermission get_user_management_permission() {
			return new ScriptUserMgrPermission(Handle);
		}
		public IScriptCommandPermission get_command_permission(Guid commandguid) {
			return new ScriptCommandPermission(commandguid, Handle);
		}
		public IScriptFactoryPermission get_factory_permission(Guid factoryguid) {
			return new ScriptFactoryPermission(factoryguid, Handle);
		}
		/// <summary>
		/// Unlike the other permission getters, this uses the object's BaseObject and kind rather
		/// than this project's Handle.
		/// </summary>
		public IScriptObjectPermission get_object_permission(IExtendedObject<IScriptObject> obj, ObjectPermissionKind kind) {
			return new ScriptObjectPermission(obj.BaseObject, kind);
		}
		#endregion
		
		#region IScriptDemo2
		public IExtendedObject<IScriptPermissionTypes> types {
			get { return ScriptPermissionTypes.Instance.Extender; }
		}
		#endregion
		
		#region IScriptDemo
		/// <summary>
		/// Both overloads forward the command's or factory's guid to the Guid-based getter.
		/// </summary>
		public IScriptCommandPermission get_command_permission(IScriptCommand command) {
			return get_command_permission(command.guid);
		}
		public IScriptFactoryPermission get_factory_permission(IScriptObjectFactory factory) {
			return get_factory_permission(factory.guid);
		}
		#endregion
	}
	#endregion
	
	#region ScriptPermissionTypes
	/// <summary>
	/// Lazily created singleton exposing the checker Guids as named properties and as an
	/// enumeration of every registered checker key.
	/// </summary>
	internal class ScriptPermissionTypes : IScriptPermissionTypes, IBaseObject<IScriptPermissionTypes>, IEquatable<IScriptPermissionTypes>, IEquatable<IExtendedObject<IScriptPermissionTypes>>, IEnumerable<Guid>, System.Collections.IEnumerable, IEquatable<ScriptPermissionTypes> {
		
		#region static
		private static readonly Lazy<ScriptPermissionTypes> s_instance = new Lazy<ScriptPermissionTypes>(() => {
		                                                                                                 	return new ScriptPermissionTypes();
		                                                                                                 });
		internal static ScriptPermissionTypes Instance {
			get { return s_instance.Value; }
		}
		#endregion
				
		#region constructor
        private readonly IExtendedObject<IScriptPermissionTypes> _extender;
		/// <summary>
		/// The extended object is created once here and returned by Extender on every access.
		/// </summary>
		private ScriptPermissionTypes() {
            _extender = APEnvironment.ScriptEngine.CreateExtendedObject<IScriptPermissionTypes>(this);
		}
		#endregion
		public Guid usermanagement {
			get {
				return Common.GUID_USERMGR_CHECKER;
			}
		}
		public Guid objectaccess {
			get {
				return Common.GUID_OBJECT_CHECKER;
			}
		}
		public Guid objectfactory {
			get {
				return Common.GUID_FACTORY_CHECKER;
			}
		}
		public Guid commandexecution {
			get {
				return Common.GUID_COMMAND_CHECKER;
			}
		}
		
		#region Equality
		/// <summary>
		/// Any non-null ScriptPermissionTypes counts as equal, which matches the constant hash of 0
		/// and the single instance.
		/// </summary>
		public bool Equals(ScriptPermissionTypes other) {
			if (other == null) {
				return false;
			}
			return true;
		}
		public override int GetHashCode() {
			return 0;
		}
		public override bool Equals(object obj) {
			return Equals(obj as ScriptPermissionTypes);
		}
        #endregion
        
        #region IScriptMethods
        /// <summary>
        /// Casting through object lets an interface reference reach the class-typed Equals.
        /// </summary>
        public bool Equals(IScriptPermissionTypes other)
        {
            return Equals((object)other as ScriptPermissionTypes);
        }

        public bool Equals(IExtendedObject<IScriptPermissionTypes> other)
        {
            return Equals((object)other.BaseObject as ScriptPermissionTypes);
        }

        #endregion
		#region IEnumerable<Guid>
		/// <summary>
		/// Enumerates the same keys that check_available tests.
		/// </summary>
		public IEnumerator<Guid> GetEnumerator() {
			return Common.Checkers.Value.Keys.GetEnumerator();
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return Common.Checkers.Value.Keys.GetEnumerator();
		}
		#endregion
        #region IlangaugeObject
        public IExtendedObject<IScriptPermissionTypes> Extender
        {
            get { return _extender; }
        }
        #endregion
	}
	#endregion

	#region ScriptUserList
	/// <summary>
	/// Script view of one project's users. It keeps only its parent, so every access reads the
	/// current list from the environment.
	/// </summary>
	public class ScriptUserList : IScriptUserList, IEnumerable<IScriptUser>, System.Collections.IEnumerable, IEquatable<ScriptUserList>, IComparable<ScriptUserList> {
		
		#region constructor
		internal readonly ScriptUserManagement Parent;
		internal ScriptUserList(ScriptUserManagement parent) {
			this.Parent = parent;
		}
		#endregion
		
		#region ScriptApplication Private Demo
		/// <summary>
		/// Fetched fresh on each access, so create, the indexers and enumeration see the current
		/// users.
		/// </summary>
		internal UserManagement.IUserList UserList {
			get { return APEnvironment.UserManagement.GetUsers(Parent.Handle); }
		}
		public IScriptUser create(string name) {
			UserManagement.IUser user = UserList.Create(name);
			return new ScriptUser(this, user);
		}
		#endregion
		
		#region ScriptUserList Private Demo
		/// <summary>
		/// Both indexers return a new ScriptUser wrapper on each call, or null when no user
		/// matches.
		/// </summary>
		public IScriptUser this[Guid id] {
			get {
				UserManagement.IUser user = UserList[id];
				return user == null ? null : new ScriptUser(this, user);	                
			}
		}
		
		public IScriptUser this[string name] {
			get {
				UserManagement.IUser user = UserList[name];
				return user == null ? null : new ScriptUser(this, user);
			}
		}
		#endregion
		
		#region IEnumerable<IScriptUser>
		/// <summary>
		/// Each enumeration creates new ScriptUser wrappers for the current users.
		/// </summary>
		public IEnumerator<IScriptUser> GetEnumerator() {
			foreach(UserManagement.IUser user in UserList) {
				yield return new ScriptUser(this, user);
			} 
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			foreach(UserManagement.IUser user in UserList) {
				yield return new ScriptUser(this, user);
			} 
		}
		#endregion
		
		#region Equality
		/// <summary>
		/// Identity follows the parent's handle, so two lists for the same project are equal and
		/// hash alike.
		/// </summary>
		public override int GetHashCode() {
			return Parent.Handle;
		}
		public override bool Equals(object obj) {
			return Equals(obj as ScriptUserList);
		}
		public int CompareTo(ScriptUserList other) {
			if (this == other) {
				return 0;
			}
			if (other == null) {
				return 1;
			}
			return Parent.Handle.CompareTo(other.Parent.Handle);
		}
		public bool Equals(ScriptUserList other) {
			return CompareTo(other) == 0;
		}
		public override string ToString() {
			return string.Format("ScriptUserList({0})", Parent.Handle);
		}
		#endregion
		#region IScriptUserList
		public IScriptUserManagement user_management {
			get { return Parent; }
		}
		public IExtendedObject<IScriptProject> project {
			get { return Parent.project; }
		}
		#endregion
	}
	#endregion
}
