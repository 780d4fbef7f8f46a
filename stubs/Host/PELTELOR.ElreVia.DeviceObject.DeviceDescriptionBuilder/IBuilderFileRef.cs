// Stands in for the host framework's IBuilderFileRef.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderFileRef
	{
	}
}
