// Stands in for the host framework's IDeviceObject16.
namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceObject16 : IDeviceObject15
	{
		void GetBusTask(out long lCycleTime);
	}
}
