// Stands in for the host framework's IBuilderStructType.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderStructType : IBuilderAddComponent
	{
	}
}
