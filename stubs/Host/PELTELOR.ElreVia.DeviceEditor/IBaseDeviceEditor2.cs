// Stands in for the host framework's IBaseDeviceEditor2.
namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IBaseDeviceEditor2 : IBaseDeviceEditor
	{
	}
}
