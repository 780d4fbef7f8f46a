// Stands in for the host framework's IBuilderConnector2.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderConnector2 : IBuilderConnector
	{
		IBuilderExtendedDriverInfo SetExtendedDriverInfo(bool bExtendedDriverInfo);
	}
}
