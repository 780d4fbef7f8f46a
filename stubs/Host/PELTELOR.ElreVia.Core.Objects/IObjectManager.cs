// Stands in for the host framework's IObjectManager.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectManager
	{
	}
}
