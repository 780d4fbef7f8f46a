// Stands in for the host framework's ISecurityScreenTabProvider.

namespace PELTELOR.ElreVia.Core.Security
{
	public interface ISecurityScreenTabProvider
	{
		ISecurityScreenTab[] ServeTabs();
	}
}
