// Stands in for the host framework's IBuilderStringRef.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderStringRef
	{
	}
}
