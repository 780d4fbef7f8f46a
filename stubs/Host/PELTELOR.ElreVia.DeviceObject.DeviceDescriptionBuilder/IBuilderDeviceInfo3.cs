// Stands in for the host framework's IBuilderDeviceInfo3.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderDeviceInfo3 : IBuilderDeviceInfo
	{
	}
}
