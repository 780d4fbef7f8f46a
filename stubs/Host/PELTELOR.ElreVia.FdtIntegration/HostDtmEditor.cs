// Stands in for the host framework's DTM page: the editor page of a device that came in as a DTM. The DTM's own view and data set (a
// device's driver, not rebuilt) are not there; the page shows the additional control that the bus's factory gives for the connector,
// reloads it with the editor and, on save, has it write its settings into the connector being modified.
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.FdtIntegration
{
	public class HostDtmEditor : IBaseDeviceEditor, IEditorPage
	{
		private readonly IFdtAdditionalControl _control;

		private readonly IConnectorEditorFrame _frame;

		private readonly int _nConnectorId;

		public HostDtmEditor(IFdtAdditionalControl control, IConnectorEditorFrame frame, int nConnectorId)
		{
			_control = control;
			_frame = frame;
			_nConnectorId = nConnectorId;
		}

		public IEditorPage[] Pages => new IEditorPage[] { this };

		public Control Control => _control.GetControl();

		public string PageName => "DTM";

		public void Reload()
		{
			(_control as IFdtAdditionalControl3)?.ReloadCustomParameter();
		}

		/// <summary>
		/// The DTM's parameters that the control would update as well come from the DTM; without one they are an empty document.
		/// </summary>
		public void Save(bool bCommit)
		{
			_control.SaveCustomParameter(_frame.GetConnector(_nConnectorId, true), new XmlDocument());
		}
	}
}
