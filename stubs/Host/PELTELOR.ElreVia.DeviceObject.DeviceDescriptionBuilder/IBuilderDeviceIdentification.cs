// Stands in for the host framework's IBuilderDeviceIdentification.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderDeviceIdentification
	{
	}
}
