// Stands in for the host framework's IScannedDevice2.
namespace PELTELOR.ElreVia.DeviceScan
{
	public interface IScannedDevice2 : IScannedDevice
	{
		System.Collections.Generic.List<IScannedDevice> SubDevices { get; }
	}
}
