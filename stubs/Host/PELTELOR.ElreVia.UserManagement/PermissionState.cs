// Stands in for the host framework's PermissionState.

namespace PELTELOR.ElreVia.UserManagement
{
	public enum PermissionState
	{
	}
}
