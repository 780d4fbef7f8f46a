// Stands in for the host framework's module identification: a device identification with the module id inside the device.
namespace PELTELOR.ElreVia.Core.Device
{
	public class HostModuleIdentification : HostDeviceIdentification, IModuleIdentification
	{
		public HostModuleIdentification(int nType, string stId, string stVersion, string stModuleId)
			: base(nType, stId, stVersion)
		{
			ModuleId = stModuleId;
		}

		public string ModuleId { get; }
	}
}
