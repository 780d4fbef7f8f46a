// Stands in for the host framework's IBuilderAdapter.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderAdapter
	{
	}
}
