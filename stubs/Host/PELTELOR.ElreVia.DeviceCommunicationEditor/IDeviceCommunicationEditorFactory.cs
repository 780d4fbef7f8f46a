// Stands in for the host framework's IDeviceCommunicationEditorFactory.
using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public interface IDeviceCommunicationEditorFactory
	{
		ICommunicationEditor Create(PELTELOR.ElreVia.DeviceObject.IDeviceObject device);
	}
}
