// Stands in for the host framework's IBuilderParameter3.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderParameter3 : IBuilderParameter2
	{
	}
}
