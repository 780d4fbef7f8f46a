// Stands in for the host framework's IBuilder2.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilder2 : IBuilder
	{
	}
}
