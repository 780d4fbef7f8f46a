// Stands in for the host framework's EtherCAT (ESI) device description converter factory, which no part holds: its converter is
// HostEthercatEsiConverter. It names no file pattern (ESI files are plain *.xml), so the repository hands it only files imported by its guid.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	[TypeGuid("{3992c588-7bdb-4a7c-908d-f444808d8cd2}")]
	public class HostEthercatDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
	{
		public string Name => "EtherCAT XML device descriptions";

		public string FileFilter => string.Empty;

		public IDeviceDescriptionConverter Create()
		{
			return new HostEthercatEsiConverter();
		}
	}
}
