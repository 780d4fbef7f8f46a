// Stands in for the host framework's IBuilderEnum.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderEnum
	{
	}
}
