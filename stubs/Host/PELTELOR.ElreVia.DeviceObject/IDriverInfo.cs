// Stands in for the host framework's IDriverInfo.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDriverInfo
	{

		string BusCycleTask { get; set; }

		IRequiredLibsList RequiredLibs { get; }
	}
}
