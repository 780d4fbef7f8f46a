// Stands in for the host framework's ICustomImageProvider.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ICustomImageProvider
	{
		object GetCustomImageOrIcon(CustomImageType imageType, PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification);
	}
}
