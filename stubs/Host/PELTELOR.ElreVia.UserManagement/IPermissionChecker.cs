// Stands in for the host framework's IPermissionChecker.
using System;

namespace PELTELOR.ElreVia.UserManagement
{
	public interface IPermissionChecker
	{
		PermissionState GetPermissionState(Guid groupId, Guid permissionId, bool bResolveEffective);
	}
}
