/*
 * Builds the editor for a DP module connector and picks its pages once, in the constructor. The
 * user parameter page is added unless the filter hides the userParameter component of the extended
 * parameter data. The F-parameter page is added only when the filter allows it and the connector
 * really carries an FParameter component with a nonzero bit size.
 */
using System;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	class DPModuleConnectorEditor : DPConnectorEditor
	{
		public DPModuleConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			DPEditorPageHelper helper = new DPEditorPageHelper(this);
			IUsrPrmFactory fFactory = null;
			DPModuleParametersPage page = null;
			IUsrPrmFactory fParameterFactory = null;
			DPFParameterPage fParameterPage = null;
			var paramUsrPrmPar = new[] { UsrPrmDataComponents.userParameter.Name };
			var paramFParameterPar = new[] { UsrPrmDataComponents.FParameter.Name };
			if(paramFilter == null || !paramFilter(ModuleParams.ExtPrmData.Id, /*compPath*/paramUsrPrmPar)) {
				// Same factory type as the F-parameter page below; the two differ only in the last
				// argument.
				fFactory = new ModuleUsrPrmFactory(helper, ModuleParams.SymbolicValues.Id, false);
				page = new DPModuleParametersPage(this, fFactory);
			}
			if(paramFilter == null || !paramFilter(ModuleParams.ExtPrmData.Id, /*compPath*/paramFParameterPar)) {
				IParameter parameter = connector.HostParameterSet.GetParameter(ModuleParams.ExtPrmData.Id);
				if(parameter != null) {
					IDataElement fParameter = helper.GetComponent(parameter, UsrPrmDataComponents.FParameter.Name);
					// An FParameter component that is present but has zero bits gets no page.
					if(fParameter != null && fParameter.GetBitSize() > 0) {
						fParameterFactory = new ModuleUsrPrmFactory(helper, ModuleParams.SymbolicValues.Id, true);
						fParameterPage = new DPFParameterPage(this, fParameterFactory);
					}
				}
			}

			// Pages keep the order user parameters, then F-parameters. With neither, the array is
			// empty, so the base Reload and Save loop over nothing.
			if(page != null) {
				if(fParameterPage == null) {
					_pages = new IDPEditorPage[] { page };
				} else {
					_pages = new IDPEditorPage[] { page, fParameterPage };
				}
			} else {
				if(fParameterPage != null) {
					_pages = new IDPEditorPage[] { fParameterPage };
				} else {
					_pages = new IDPEditorPage[] { };
				}
			}
		}

		static Guid GUID_SAFETYCONNECTOR = new Guid("{c487c7ed-4480-43ff-a0c4-fb5336be6ddf}");
	}
}
