// Stands in for the host framework's IExplicitConnector.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IExplicitConnector
	{
		int ModuleType { get; }
	}
}
