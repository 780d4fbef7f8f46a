// Stands in for the host framework's native device description converter factory: it makes the converter of the host's own XML
// device description files.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	[TypeGuid("{d0f8e825-cb17-4699-ac62-b6878fc5b404}")]
	public class HostNativeDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
	{
		public string Name => "Device description files";

		public string FileFilter => "Device description files (*.devdesc.xml)|*.devdesc.xml|XML files (*.xml)|*.xml";

		public IDeviceDescriptionConverter Create()
		{
			return new HostNativeDeviceDescriptionConverter();
		}
	}
}
