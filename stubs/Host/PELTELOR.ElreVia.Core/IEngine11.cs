// Stands in for the host framework's IEngine11.

namespace PELTELOR.ElreVia.Core
{
	public interface IEngine11 : IEngine10
	{
	}
}
