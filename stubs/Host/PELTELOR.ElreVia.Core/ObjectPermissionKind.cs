// Stands in for the host framework's ObjectPermissionKind.

namespace PELTELOR.ElreVia.Core
{
	public enum ObjectPermissionKind
	{
	}
}
