// Stands in for the host framework's ISecurityItem: a value that a security setting offers.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ISecurityItem
	{
		string Name { get; }

		string Description { get; }
	}
}
