// Stands in for the host framework's IDeviceEditorFrame2.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IDeviceEditorFrame2 : IDeviceEditorFrame
	{
		IBaseDeviceEditor[] BaseDeviceEditors { get; }
	}
}
