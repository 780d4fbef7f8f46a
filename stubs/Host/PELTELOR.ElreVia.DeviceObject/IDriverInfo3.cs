// Stands in for the host framework's IDriverInfo3.
namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDriverInfo3 : IDriverInfo2
	{
		bool DeviceScanSupported { get; }
	}
}
