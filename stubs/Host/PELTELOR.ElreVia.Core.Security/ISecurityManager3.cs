// Stands in for the host framework's ISecurityManager3.

namespace PELTELOR.ElreVia.Core.Security
{
	public interface ISecurityManager3 : ISecurityManager2
	{
	}
}
