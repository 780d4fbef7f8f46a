// Stands in for the host framework's IUserManagement5.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.UserManagement
{
	public interface IUserManagement5
	{
		ISession GetSession(int nProjectHandle);

		IUserList GetUsers(int nProjectHandle);

		IGroupList GetGroups(int nProjectHandle);

		IGroup[] GetGroupsOfUser(int nProjectHandle, Guid userId);

		IUserAuthentication GetAuthentication(int nProjectHandle);

		IEnumerable<IPermissionCheckerFactory> GetAllPermissionCheckerFactories();

		void BeginTransaction();

		void EndTransaction();

		bool CheckPermission(int nProjectHandle, IPermissionChecker checker, Guid permissionId, bool bSilent);

		bool CheckPermissionForGroup(int nProjectHandle, IPermissionChecker checker, Guid permissionId, Guid groupId);

		void SetPermissionState(IPermissionChecker checker, Guid groupId, Guid permissionId, PermissionState state);

		bool CheckSetPermissionState(IPermissionChecker checker, Guid groupId, Guid permissionId, PermissionState state, bool bSilent);

		event EventHandler<RequestAuthorizationUpstreamEventArgs> RequestNoninteractiveAuthorization;
	}
}
