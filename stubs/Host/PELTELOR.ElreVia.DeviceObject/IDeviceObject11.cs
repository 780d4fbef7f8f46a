// Stands in for the host framework's IDeviceObject11.
namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceObject11 : IDeviceObject8
	{
		bool CreateBitChannels { get; set; }
	}
}
