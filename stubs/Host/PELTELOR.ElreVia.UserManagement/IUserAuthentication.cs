// Stands in for the host framework's IUserAuthentication.
namespace PELTELOR.ElreVia.UserManagement
{
	public interface IUserAuthentication
	{
	}
}
