// Stands in for the host framework's IBuilderExtendedDriverInfo.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderExtendedDriverInfo
	{
	}
}
