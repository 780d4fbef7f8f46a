// Stands in for the host framework's IDeviceManager11.
namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceManager11 : IDeviceManager10
	{
		event DeviceCancelEventHandler DeviceUpdating;

		bool IsPLCOpenXMLImport { get; }
	}
}
