/*
 * Wraps a project's users, groups and permission checks as objects for the script engine.
 * ScriptUser and ScriptGroup keep only their parent list and an id. Members that read or change
 * user data look up the live record by that id each time, so a user or group removed since the
 * wrapper was made raises a not-existing exception on next use. Wrappers and the group list
 * compare first by their parent, then by ordinal name. The permission classes share an abstract
 * base that forwards checks and state changes to the global user management, while subclasses
 * supply the checker, permission id and project handle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.ScriptEngine.Attributes;

using PELTELOR.ElreVia.UserManagement;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
	#region explicit object implementations (user, group)


	/// <summary>
	/// Wraps one project user by id rather than by object, so every data access reflects the user
	/// list's current state.
	/// </summary>
	public class ScriptUser : IScriptUser,
							  IEquatable<ScriptUser>,
							  IComparable<ScriptUser>
	{
		private readonly ScriptUserList _parent;
		/// <summary>
		/// Kept after the user is removed, so id still answers while name-based members throw.
		/// </summary>
		private readonly Guid _id;

		internal ScriptUser(ScriptUserList parent, IUser user)
		{
			_parent = parent;
			_id = user.Id;
		}

		#region object extension

		/// <summary>
		/// Resolves the user by id on every access and throws UserNotExistingException once the id
		/// is no longer in the list, for example after remove().
		/// </summary>
		private IUser User
		{
			get
			{
				var user = _parent.UserList[_id];
				if (user == null)
				{
					throw new UserNotExistingException(_id);
				}
				return user;
			}
		}

		/// <summary>
		/// Looks up authentication for the owning project's handle and throws with a resource
		/// message when the project has none.
		/// </summary>
		private IUserAuthentication Authentication
		{
			get
			{
				var auth = APEnvironment.UserManagement.GetAuthentication(_parent.Parent.Handle);

				if (auth == null)
				{
					throw new InvalidOperationException(Resource1.NoUserAuthenticationForProject);
				}

				return auth;
			}
		}

		/// <summary>
		/// Hashes by name to match CompareTo, which treats same-named users in the same list as
		/// equal; like every name-based member, it throws for a removed user.
		/// </summary>
		public override int GetHashCode()
		{
			return User.Name.GetHashCode();
		}

		public override bool Equals(Object obj)
		{
			return Equals(obj as ScriptUser);
		}

		public int CompareTo(ScriptUser other)
		{
			// use name as identifier, ignore guid
			if (ReferenceEquals(this, other))
			{
				return 0;
			}
			if (other == null)
			{
				return 1;
			}

			// Orders by the parent lists' own comparison first, so users of different lists are
			// not equal, then by ordinal name; for example "Admin" sorts before "admin" because
			// 'A' (65) is below 'a' (97).
			int compare = _parent.CompareTo(other._parent);
			if (compare == 0)
			{
				compare = String.Compare(User.Name, other.User.Name, StringComparison.Ordinal);
			}
			return compare;
		}

		public bool Equals(ScriptUser other)
		{
			// Derived from CompareTo, so null gives false (CompareTo returns 1), and two wrappers
			// with different ids but the same name and list give true.
			return CompareTo(other) == 0;
		}

		public override string ToString()
		{
			return String.Format("ScriptUser({0}, project={1})", User.Name, _parent.Parent.Handle);
		}

		#endregion

		#region implement interface IScriptUser

		public IScriptUserList userlist
		{
			get { return _parent; }
		}

		public string fullname
		{
			get { return User.FullName; }
			// Null is stored as an empty string, so the underlying full name is never set to null.
			set { User.FullName = value ?? ""; }
		}

		public bool active
		{
			get { return User.Active; }
			set { User.Active = value; }
		}

		public bool check_password(string password)
		{
			// Password operations always throw, so scripts cannot check or change passwords
			// through this wrapper.
			throw new NotSupportedException("IScriptUser.check_password(...) is no longer supported.");
		}

		public void change_password(string old_password, string new_password)
		{
			throw new NotSupportedException("IScriptUser.change_password(...) is no longer supported.");
		}

		public void remove()
		{
			// The id comes through the User getter, so removing a user that is already gone throws
			// UserNotExistingException before the list is called.
			_parent.UserList.Remove(User.Id);
		}

		public void rename(string newname)
		{
			// Null and empty names both raise ArgumentNullException before the list is touched.
			if (String.IsNullOrEmpty(newname))
			{
				throw new ArgumentNullException("newname");
			}

			_parent.UserList.Rename(User.Id, newname);
		}

		public IList<Object> groups
		{
			get
			{
				// Fetches the ids of the groups that contain this user and wraps each with the
				// project's group list, read through GroupList.Value. The result is returned as a
				// Python tuple for the script engine.
				var groups = Array.ConvertAll(
					APEnvironment.UserManagement.GetGroupsOfUser(_parent.Parent.Handle, User.Id),
					group => (Object)new ScriptGroup(_parent.Parent.GroupList.Value, group));

				return APEnvironment.ScriptEngine.CreatePythonTuple(groups);
			}
		}

		#endregion

		#region implement IScriptUserOrGroup

		public IExtendedObject<IScriptProject> project
		{
			get { return _parent.project; }
		}
		
		public IScriptUserManagement user_management
		{
			get { return _parent.Parent; }
		}

		public bool is_user
		{
			get { return true; }
		}

		public bool is_group
		{
			get { return false; }
		}

		public Guid id
		{
			get { return _id; }
		}

		public string name
		{
			get { return User.Name; }
		}

		public string description
		{
			get { return User.Description; }
			set { User.Description = value ?? ""; }
		}

		public void add_to(PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroup parent)
		{
			// Delegates to the target group, so add_to and add_member share one code path,
			// including its transaction.
			parent.add_member(this);
		}

		public void remove_from(PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroup parent)
		{
			parent.remove_member(this);
		}

		#endregion
	}


	/// <summary>
	/// Script view of one project's group list, identified only by the project handle of its user
	/// management.
	/// </summary>
	public class ScriptGroupList : PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroupList,
	                               IEquatable<ScriptGroupList>,
								   IComparable<ScriptGroupList>
	{
		internal readonly ScriptUserManagement Parent;

		internal ScriptGroupList(ScriptUserManagement parent)
		{
			Parent = parent;
		}

		internal IGroupList GroupList
		{
			// Fetched from user management on every access rather than cached, so wrappers always
			// see the current groups.
			get { return APEnvironment.UserManagement.GetGroups(Parent.Handle); }
		}

		private ScriptGroup FindGroup(Func<IGroup, bool> matcher)
		{
			// Wraps the first group, in list order, that satisfies the matcher; owner_group and
			// everyone_group use it.
			return new ScriptGroup(this, GroupList.Cast<IGroup>().Where(matcher).FirstOrDefault());
		}

		public bool Equals(ScriptGroupList other)
		{
			return CompareTo(other) == 0;
		}

		public int CompareTo(ScriptGroupList other)
		{
			// use project handle as identifier
			if (ReferenceEquals(this, other))
			{
				return 0;
			}
			if (other == null)
			{
				return 1;
			}

			// Plain handle order; for example, handles 3 and 7 give a negative result.
			return Parent.Handle.CompareTo(other.Parent.Handle);
		}

		public override int GetHashCode()
		{
			// The int handle serves as the hash, which keeps hashing consistent with handle-based
			// equality.
			return Parent.Handle;
		}

		public override bool Equals(Object obj)
		{
			return Equals(obj as ScriptGroupList);
		}

		public override string ToString()
		{
			return String.Format("GroupList({0})", Parent.Handle);
		}

		#region implement interface IScriptGroupList

		public PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptUserManagement user_management
		{
			get { return Parent; }
		}

		public IExtendedObject<IScriptProject> project
		{
			get { return Parent.project; }
		}

		public PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroup create(String name)
		{
			var group = GroupList.Create(name);
			return new ScriptGroup(this, group);
		}

		public PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroup this[Guid id]
		{
			get
			{
				// Returns null for an unknown id instead of throwing, unlike the members of an
				// existing wrapper.
				var group = GroupList[id];
				return group == null ? null : new ScriptGroup(this, group);
			}
		}

		public PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroup this[String name]
		{
			get
			{
				var group = GroupList[name];
				return group == null ? null : new ScriptGroup(this, group);
			}
		}

		public IEnumerator<PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroup> GetEnumerator()
		{
			// Each pass reads the current list and yields new wrappers; two wrappers of the same
			// group are equal by name, not by reference.
			foreach (IGroup gr in ((IEnumerable)GroupList))
			{
				yield return new ScriptGroup(this, gr);
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			// Non-generic copy of the enumerator above, required by IEnumerable; both loops must
			// stay in step.
			foreach (IGroup gr in ((IEnumerable)GroupList))
			{
				yield return new ScriptGroup(this, gr);
			}
		}

		public PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroup owner_group
		{
			get { return FindGroup(g => g.IsOwnerGroup); }
		}

		public PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroup everyone_group
		{
			get { return FindGroup(g => g.IsEveryoneGroup); }
		}

		#endregion
	}


	/// <summary>
	/// Wraps one group in the same way ScriptUser wraps a user: it holds its list and id and
	/// resolves the group on every access.
	/// </summary>
	public class ScriptGroup : PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroup,
							   IEquatable<ScriptGroup>,
							   IComparable<ScriptGroup>
	{
		private readonly ScriptGroupList _parent;
		private readonly Guid _id;

		internal ScriptGroup(ScriptGroupList parent, IGroup group)
		{
			_parent = parent;
			_id = group.Id;
		}

		#region object extension

		private IGroup Group
		{
			get
			{
				// Throws GroupNotExistingException with the stored id when the group has been
				// removed.
				var group = _parent.GroupList[_id];
				if (group == null)
				{
					throw new GroupNotExistingException(id);
				}
				return group;
			}
		}

		public override int GetHashCode()
		{
			return Group.Name.GetHashCode();
		}

		public override bool Equals(Object obj)
		{
			return Equals(obj as ScriptGroup);
		}

		public int CompareTo(ScriptGroup other)
		{
			// use name as identifier, ignore guid
			if (ReferenceEquals(this, other))
			{
				return 0;
			}
			if (other == null)
			{
				return 1;
			}

			// Same ordering as ScriptUser: parent list first, then ordinal group name.
			int compare = _parent.CompareTo(other._parent);
			if (compare == 0)
			{
				compare = String.Compare(Group.Name, other.Group.Name, StringComparison.Ordinal);
			}
			return compare;
		}

		public bool Equals(ScriptGroup other)
		{
			return CompareTo(other) == 0;
		}

		public override string ToString()
		{
			return String.Format("ScriptGroup({0}, project={1})", Group.Name, _parent.Parent.Handle);
		}

		#endregion

		#region implement interface IScriptGroup

		public PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroupList grouplist
		{
			get { return _parent; }
		}

		public void add_member(PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptUserOrGroup member)
		{
			// The add runs inside a user-management transaction. EndTransaction sits in finally,
			// so the transaction closes even when the Group getter or AddMember throws inside try,
			// for example because the group no longer exists.
			APEnvironment.UserManagement.BeginTransaction();
			try
			{
				Group.AddMember(member.id);
			}
			finally
			{
				APEnvironment.UserManagement.EndTransaction();
			}
		}

		public void remove_member(PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptUserOrGroup member)
		{
			Group.RemoveMember(member.id);
		}

		public bool has_member(PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptUserOrGroup member)
		{
			return Group.IsMember(member.id);
		}

		public IList<Object> get_user_members(Boolean recursive)
		{
			// Forwards recursive to GetAllUserMembers and wraps each result with the project's
			// user list, read through UserList.Value.
			return APEnvironment.ScriptEngine.CreatePythonTuple(
				Group.GetAllUserMembers(recursive).Select(user => new ScriptUser(_parent.Parent.UserList.Value, user)));
		}

		public void rename(String newname)
		{
			if (String.IsNullOrEmpty(newname))
			{
				throw new ArgumentNullException("newname");
			}

			_parent.GroupList.Rename(Group.Id, newname);
		}

		public IList<Object> get_group_members()
		{
			// Member groups are wrapped with this same group list.
			return APEnvironment.ScriptEngine.CreatePythonTuple(
				Group.GetAllGroupMembers().Select(group => new ScriptGroup(_parent, group)));
		}

		public bool is_everyone_group
		{
			get { return Group.IsEveryoneGroup; }
		}

		public bool is_owner_group
		{
			get { return Group.IsOwnerGroup; }
		}

		public void remove()
		{
			// Resolving Group first means removing a group that is already gone throws
			// GroupNotExistingException.
			_parent.GroupList.Remove(Group.Id);
		}

		#endregion

		#region implement IScriptUserOrGroup

		public IExtendedObject<IScriptProject> project
		{
			get { return _parent.project; }
		}
		
		public IScriptUserManagement user_management
		{
			get { return _parent.Parent; }
		}

		public bool is_user
		{
			get { return false; }
		}

		public bool is_group
		{
			get { return true; }
		}

		public Guid id
		{
			get { return _id; }
		}

		public string name
		{
			get { return Group.Name; }
		}

		public string description
		{
			get { return Group.Description; }
			set { Group.Description = value ?? ""; }
		}

		public void add_to(PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroup parent)
		{
			parent.add_member(this);
		}

		public void remove_from(PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroup parent)
		{
			parent.remove_member(this);
		}

		#endregion
	}

	#endregion

	#region scripting permission checkers

	/// <summary>
	/// Base for script permissions. It pairs a checker with the project handle and permission id
	/// that each subclass supplies, then forwards every check and state change.
	/// </summary>
	internal abstract class AbstractScriptPermission : PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptPermission
	{
		protected readonly IPermissionChecker Checker;

		protected abstract Guid PermissionId { get; }
		protected abstract Int32 ProjectHandle { get; }

		internal AbstractScriptPermission(IPermissionChecker checker)
		{
			Checker = checker;
		}

		#region IScriptPermission Members

		public Guid type
		{
			// Reads the type guid from the TypeGuidAttribute on the checker's class.
			get { return TypeGuidAttribute.FromObject(Checker).Guid; }
		}

		public bool check_permission(bool silent)
		{
			return APEnvironment.UserManagement.CheckPermission(ProjectHandle, Checker, PermissionId, silent);
		}

		public bool check_permission(PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroup group)
		{
			return APEnvironment.UserManagement.CheckPermissionForGroup(ProjectHandle, Checker, PermissionId, group.id);
		}

		public virtual PermissionState get_permission_state(PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroup group, bool resolve_effective,
			bool resolve_inherited)
		{
			// In this base version only resolve_effective reaches the checker; subclasses may
			// override the method.
			return Checker.GetPermissionState(group.id, PermissionId, resolve_effective);
		}

		public void set_permission_state(PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroup group, PermissionState state)
		{
			// Uses the same begin and end pattern as add_member, so the transaction closes even if
			// SetPermissionState throws.
			APEnvironment.UserManagement.BeginTransaction();
			try
			{
				APEnvironment.UserManagement.SetPermissionState(Checker, group.id, PermissionId, state);
			}
			finally
			{
				APEnvironment.UserManagement.EndTransaction();
			}
		}

		public bool check_set_permission_state(PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptGroup group, PermissionState state, bool silent)
		{
			return APEnvironment.UserManagement.CheckSetPermissionState(Checker, group.id, PermissionId, state, silent);
		}

		#endregion
	}


	/// <summary>
	/// Permission whose id and project handle are fixed at construction.
	/// </summary>
	internal class StandardScriptPermission : AbstractScriptPermission
	{
		private readonly Guid _permissionId;
		private readonly Int32 _nProjectHandle;

		internal StandardScriptPermission(IPermissionChecker checker, Guid permissionId, Int32 nProjectHandle)
			: base(checker)
		{
			_permissionId = permissionId;
			_nProjectHandle = nProjectHandle;
		}

		protected override Guid PermissionId
		{
			get { return _permissionId; }
		}

		protected override Int32 ProjectHandle
		{
			get { return _nProjectHandle; }
		}
	}
	
	
	/// <summary>
	/// The command guid doubles as the permission id, and the shared command checker performs the
	/// check.
	/// </summary>
	internal class ScriptCommandPermission : StandardScriptPermission, IScriptCommandPermission
	{
		internal ScriptCommandPermission(Guid commandguid, Int32 nProjectHandle)
			: base(Common.CommandChecker, commandguid, nProjectHandle)
		{ }

		public Guid command_guid
		{
			get { return PermissionId; }
		}
	}


	internal class ScriptFactoryPermission : StandardScriptPermission, IScriptFactoryPermission
	{
		/// <summary>
		/// The factory guid doubles as the permission id, and the shared factory checker performs
		/// the check.
		/// </summary>
		internal ScriptFactoryPermission(Guid factoryguid, Int32 nProjectHandle)
			: base(Common.FactoryChecker, factoryguid, nProjectHandle)
		{ }

		public Guid factory_guid
		{
			get { return PermissionId; }
		}
	}


	internal class ScriptUserMgrPermission : StandardScriptPermission
	{
		/// <summary>
		/// User-manager permission with a fixed permission guid taken from Common.
		/// </summary>
		internal ScriptUserMgrPermission(Int32 nProjectHandle)
			: base(Common.UserMgrChecker, Common.UserManagerPermissionGuid, nProjectHandle)
		{ }
	}
	

	/// <summary>
	/// Permission on a single script object; the project handle comes from the target, and the
	/// permission id is resolved each time it is read.
	/// </summary>
	internal class ScriptObjectPermission : AbstractScriptPermission, IScriptObjectPermission
	{
		private readonly IScriptObject _target;
		private readonly Core.ObjectPermissionKind _kind;

		internal ScriptObjectPermission(IScriptObject target, Core.ObjectPermissionKind kind)
			: base(Common.ObjectChecker)
		{
			_target = target;
			_kind = kind;
		}

		public IExtendedObject<PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptObject> target_object
		{
			get { return _target.Extender; }
		}

		public Core.ObjectPermissionKind access_kind
		{
			get { return _kind; }
		}


		protected override Guid PermissionId
		{
			get
			{
				// Asks the checker first when it implements IObjectPermissionChecker. If it
				// returns an empty guid, or the checker is another type, the fallback reads the
				// object's own access property and may create and store a new id there.
				var permission = Guid.Empty;

				var objectChecker = Checker as IObjectPermissionChecker;
				if (objectChecker != null)
				{
					permission = objectChecker.GetPermissionId(_target.handle, _target.guid, _kind);
				}

				if (permission == Guid.Empty)
				{
					permission = GetPermissionGuidFallback(_target.handle, _target.guid, _kind);
				}

				return permission;
			}
		}

		protected override int ProjectHandle
		{
			get { return _target.handle; }
		}
		
		public Exception check_permission_extended()
		{
			// Returns the engine's access-check result as an Exception object instead of throwing
			// it.
			return APEnvironment.Engine.CheckObjectAccess(_target.handle, _target.guid, _kind);
		}

		
		// fallback for object permissions, assuming the object guids are unique
		private Guid GetPermissionGuidFallback(Int32 nProjectHandle, Guid objectGuid, Core.ObjectPermissionKind kind)
		{
			// Reads from a stub first. If the access property is missing, a new one is created; if
			// it has no id for this kind (keyed by the enum name), a new random guid is stored.
			// bChanged marks that the object must be written back. For example, the first call for
			// a kind creates and persists a guid, and later calls read back that same guid.
			var metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			var bChanged = false;

			// determine the access property
			var accessProp = metaObj.GetProperty(APEnvironment.ObjectAccessPropertyTypeGuid) as Core.Objects.IObjectAccessProperty;
			if (accessProp == null)
			{
				accessProp = APEnvironment.CreateObjectAccessProperty();
				bChanged = true;
			}

			// determine the permission field
			var permissionId = accessProp.GetPermissionId(kind.ToString());
			if (permissionId == Guid.Empty)
			{
				permissionId = Guid.NewGuid();
				accessProp.SetPermissionId(kind.ToString(), permissionId);
				bChanged = true;
			}

			// change the access property
			if (bChanged)
			{
				IMetaObject metaObjModified = null;
				try
				{
					// GetObjectToModify may throw, and the save in finally runs only when an
					// object was actually checked out for modification, so a failure in
					// AddProperty still hands that object back through SetObject.
					metaObjModified = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, objectGuid); // may raise exception
					metaObjModified.AddProperty(accessProp);
				}
				finally
				{
					if (metaObjModified != null && metaObjModified.IsToModify)
					{
						APEnvironment.ObjectMgr.SetObject(metaObjModified, true, null);
					}
				}
			}

			// When nothing changed, this is the id already stored on the object.
			return permissionId;
		}		
	}
	#endregion
}
