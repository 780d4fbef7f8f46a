// Stands in for the host framework's IDeviceScannerTree2.
namespace PELTELOR.ElreVia.DeviceScan
{
	public interface IDeviceScannerTree2 : IDeviceScannerTree
	{
	}
}
