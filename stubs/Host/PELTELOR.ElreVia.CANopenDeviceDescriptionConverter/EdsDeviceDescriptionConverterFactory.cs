// Stands in for the host framework's CANopen EDS device description converter factory. It bears the name of the slot that the CANopen
// device editor asks for (EdsDeviceDescriptionConverterFactoryProvider); of the two factories of that name (031's converts CIP EDS files)
// the component manager gives the slot the first by full name, this one. It names no file pattern, so the repository hands it only files
// imported by its guid.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.CANopenDeviceDescriptionConverter
{
	[TypeGuid("{a6ba7280-45fe-4d58-abdc-692146d606d8}")]
	public class EdsDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
	{
		public string Name => "CANopen EDS files";

		public string FileFilter => string.Empty;

		public IDeviceDescriptionConverter Create()
		{
			return new HostCANopenEdsConverter();
		}
	}
}
