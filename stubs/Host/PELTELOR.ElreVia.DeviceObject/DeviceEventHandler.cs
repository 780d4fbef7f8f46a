// Stands in for the host framework's DeviceEventHandler.

namespace PELTELOR.ElreVia.DeviceObject
{
	public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);
}
