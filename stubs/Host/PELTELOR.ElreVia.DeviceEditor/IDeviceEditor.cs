// Stands in for the host framework's IDeviceEditor.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IDeviceEditor : IBaseDeviceEditor
	{
		HideParameterDelegate GetParameterFilter();

		bool HideGenericEditor { get; }

		IDeviceEditorFrame DeviceEditorFrame { get; set; }
	}
}
