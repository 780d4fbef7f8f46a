// Stands in for the host framework's ISecurityManager.

namespace PELTELOR.ElreVia.Core.Security
{
	public interface ISecurityManager
	{

	}
}
