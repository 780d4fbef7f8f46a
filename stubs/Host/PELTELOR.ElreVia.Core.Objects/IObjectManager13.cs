// Stands in for the host framework's IObjectManager13.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectManager13 : IObjectManager9
	{
		event ObjectEventHandler ObjectMoved;
	}
}
