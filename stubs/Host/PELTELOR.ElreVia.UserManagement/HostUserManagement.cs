// Stands in for the host framework's user management: each project has its own users, groups and session; the stand-in checks no
// permissions (it knows none of the host's permission checkers), so every permission is granted, and it has no authentication
// of passwords.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
	[TypeGuid("{8ec4f7a0-1d7e-4c4b-a2b0-5b3c2e9d6f11}")]
	public class HostUserManagement : IUserManagement5
	{
		private readonly Dictionary<int, HostUserManagementData> _projects = new Dictionary<int, HostUserManagementData>();

		public event EventHandler<RequestAuthorizationUpstreamEventArgs> RequestNoninteractiveAuthorization;

		private HostUserManagementData Of(int nProjectHandle)
		{
			lock (_projects)
			{
				if (!_projects.TryGetValue(nProjectHandle, out HostUserManagementData data))
					_projects[nProjectHandle] = data = new HostUserManagementData();
				return data;
			}
		}

		public ISession GetSession(int nProjectHandle) => Of(nProjectHandle);

		public IUserList GetUsers(int nProjectHandle) => Of(nProjectHandle).Users;

		public IGroupList GetGroups(int nProjectHandle) => Of(nProjectHandle).Groups;

		public IGroup[] GetGroupsOfUser(int nProjectHandle, Guid userId)
		{
			if (Of(nProjectHandle).Users[userId] == null)
				throw new UserNotExistingException(userId);
			return Of(nProjectHandle).Groups.Items.Where(group => group.IsMember(userId)).ToArray();
		}

		public IUserAuthentication GetAuthentication(int nProjectHandle) => null;

		public IEnumerable<IPermissionCheckerFactory> GetAllPermissionCheckerFactories() => new IPermissionCheckerFactory[0];

		public void BeginTransaction()
		{
		}

		public void EndTransaction()
		{
		}

		public bool CheckPermission(int nProjectHandle, IPermissionChecker checker, Guid permissionId, bool bSilent) => true;

		public bool CheckPermissionForGroup(int nProjectHandle, IPermissionChecker checker, Guid permissionId, Guid groupId) => true;

		public void SetPermissionState(IPermissionChecker checker, Guid groupId, Guid permissionId, PermissionState state)
		{
			lock (_projects)
			{
				foreach (HostUserManagementData data in _projects.Values.Where(data => data.Groups[groupId] != null))
					data.PermissionStates[Tuple.Create(groupId, permissionId)] = state;
			}
		}

		public bool CheckSetPermissionState(IPermissionChecker checker, Guid groupId, Guid permissionId, PermissionState state, bool bSilent) => true;
	}
}
