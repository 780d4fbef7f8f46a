// Stands in for the host framework's ICommunicationEditor.
using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public interface ICommunicationEditor : PELTELOR.ElreVia.DeviceEditor.IBaseDeviceEditor
	{
		PELTELOR.ElreVia.DeviceEditor.IDeviceEditorFrame DeviceEditorFrame { get; set; }
	}
}
