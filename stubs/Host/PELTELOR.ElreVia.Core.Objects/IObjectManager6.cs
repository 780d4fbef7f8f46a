// Stands in for the host framework's IObjectManager6.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectManager6 : IObjectManager
	{
	}
}
