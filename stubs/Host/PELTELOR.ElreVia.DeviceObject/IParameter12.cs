// Stands in for the host framework's IParameter12.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameter12 : IParameter10
	{
		void SetUnit(IStringRef unit);
	}
}
