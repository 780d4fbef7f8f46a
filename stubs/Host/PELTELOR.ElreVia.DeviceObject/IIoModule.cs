// Stands in for the host framework's IIoModule.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IIoModule : IIoModuleReference
	{
	}
}
