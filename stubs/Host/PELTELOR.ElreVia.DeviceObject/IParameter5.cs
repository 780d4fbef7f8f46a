// Stands in for the host framework's IParameter5.
namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameter5 : IParameter4
	{
	}
}
