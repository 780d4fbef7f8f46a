// Stands in for the host framework's IBuilderDeviceInfo2.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderDeviceInfo2 : IBuilderDeviceInfo
	{
	}
}
