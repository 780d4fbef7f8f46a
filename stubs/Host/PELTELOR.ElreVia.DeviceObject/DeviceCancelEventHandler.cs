// Stands in for the host framework's DeviceCancelEventHandler.

namespace PELTELOR.ElreVia.DeviceObject
{
	public delegate void DeviceCancelEventHandler(object sender, DeviceCancelEventArgs e);
}
