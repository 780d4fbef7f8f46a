// Stands in for the host framework's IObjectManager22.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectManager22 : IObjectManager20
	{
	}
}
