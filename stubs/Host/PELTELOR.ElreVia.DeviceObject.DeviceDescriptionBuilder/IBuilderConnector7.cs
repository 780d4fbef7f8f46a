// Stands in for the host framework's IBuilderConnector7.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderConnector7 : IBuilderConnector4
	{
	}
}
