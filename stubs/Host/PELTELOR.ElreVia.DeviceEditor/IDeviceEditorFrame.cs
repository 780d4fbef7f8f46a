// Stands in for the host framework's IDeviceEditorFrame.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IDeviceEditorFrame : PELTELOR.ElreVia.Core.Views.IEditorView, PELTELOR.ElreVia.Core.Objects.IEditor
	{
		PELTELOR.ElreVia.DeviceObject.IDeviceObject GetDeviceObject(bool bToModify);
	}
}
