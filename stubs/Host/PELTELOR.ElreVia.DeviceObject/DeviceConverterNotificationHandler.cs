// Stands in for the host framework's DeviceConverterNotificationHandler.
namespace PELTELOR.ElreVia.DeviceObject
{
	public delegate void DeviceConverterNotificationHandler(object sender, DeviceConverterNotificationEventArgs e);
}
