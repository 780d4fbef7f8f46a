/*
 * Editor for the DP master connector, with a single master parameters page and no hidden
 * parameters; reload, save and change events come from the base class.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	class DPMasterConnectorEditor : DPConnectorEditor
	{
		public DPMasterConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			_pages = new IDPEditorPage[] {
				new DPMasterParametersPage(this)
			};
		}

		public override bool HideParameter(int nParameterId, string[] componentPath)
		{
			return false;
		}
	}
}
