// Stands in for the host framework's IPermissionCheckerFactory.
namespace PELTELOR.ElreVia.UserManagement
{
	public interface IPermissionCheckerFactory
	{
		IPermissionChecker Create();
	}
}
