// Stands in for the host framework's IObjectPermissionChecker.
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.UserManagement
{
	public interface IObjectPermissionChecker : IPermissionChecker
	{
		Guid GetPermissionId(int nProjectHandle, Guid objectGuid, ObjectPermissionKind kind);
	}
}
