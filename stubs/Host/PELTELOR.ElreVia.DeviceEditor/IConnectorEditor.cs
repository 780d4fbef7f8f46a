// Stands in for the host framework's IConnectorEditor.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IConnectorEditor : IBaseDeviceEditor
	{
		HideParameterDelegate GetParameterFilter();

		bool HideGenericEditor { get; }

		int ConnectorId { get; set; }

		IConnectorEditorFrame ConnectorEditorFrame { get; set; }
	}
}
