// Stands in for the host framework's IStatusPageAdditionalControl: a control that a plug-in adds to a connector's status page.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IStatusPageAdditionalControl
	{
		int ConnectorId { get; set; }

		IConnectorEditorFrame ConnectorEditorFrame { get; set; }

		UserControl GetControl();
	}
}
