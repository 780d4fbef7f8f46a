// Stands in for the host framework's IParameter3.
namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameter3 : IParameter2
	{
	}
}
