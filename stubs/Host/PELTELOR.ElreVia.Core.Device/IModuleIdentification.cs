// Stands in for the host framework's IModuleIdentification.

namespace PELTELOR.ElreVia.Core.Device
{
	public interface IModuleIdentification : IDeviceIdentification
	{
		string ModuleId { get; }
	}
}
