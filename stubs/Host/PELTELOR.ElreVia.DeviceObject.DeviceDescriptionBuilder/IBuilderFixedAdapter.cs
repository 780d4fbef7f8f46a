// Stands in for the host framework's IBuilderFixedAdapter.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderFixedAdapter
	{
	}
}
