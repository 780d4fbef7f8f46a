// Stands in for the host framework's PROFINET (GSDML) device description converter factory, which no admitted part holds: its converter
// refuses every file.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	[TypeGuid("{6066aef4-f19a-41ac-a249-721bdae32d40}")]
	public class HostGsdmlDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
	{
		public string Name => "GSDML files";

		public string FileFilter => "GSDML files (GSDML-*.xml)|GSDML-*.xml";

		public IDeviceDescriptionConverter Create()
		{
			return new HostUnavailableDeviceDescriptionConverter("GSDML");
		}
	}
}
