/*
 * Builds the editor for a DP slave connector from up to three pages: the slave parameters page, a
 * diagnostic message control bound to the device and connector, and an F-parameter page. The
 * diagnostic control registers in the constructor and unregisters when it is disposed. The
 * parameters page is created without its editor or factory; it is wired to them on the first
 * Reload, which _bInit guards so it happens only once.
 */
using System;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorProfibus.OnlineStatus;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	class DPSlaveConnectorEditor : DPConnectorEditor
	{
		readonly DPSlaveParametersPage _parameterpage;
		readonly IUsrPrmFactory _factory;
		bool _bInit = false;

		readonly DiagMessageControl _diagPage = new DiagMessageControl();

		public DPSlaveConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			this._diagPage.Register(deviceObject, connector);
			this._diagPage.Disposed += delegate { this._diagPage.Unregister(); };

			DPEditorPageHelper helper = new DPEditorPageHelper(this);
			IUsrPrmFactory fParameterFactory = null;
			DPFParameterPage fParameterPage = null;
			// The parameter page is filtered on the userParameter component of the user parameter
			// data and the safety page on its FParameter component, so each page has its own filter
			// answer.
			var paramUsrPrmPar = new[] { SlavePrmDataComponents.userPrmData.Name, UsrPrmDataComponents.userParameter.Name };
			var paramFParameterPar = new[] { SlavePrmDataComponents.userPrmData.Name, UsrPrmDataComponents.FParameter.Name };
			// The filter path has two levels, userPrmData then userParameter. A filtered page
			// leaves _parameterpage and _factory null.
			if(paramFilter == null || !paramFilter(SlaveParams.SlavePrmData.Id, /*compPath*/paramUsrPrmPar)) {
				this._factory = new SlaveUsrPrmFactory(helper, SlaveParams.SymbolicValues.Id, false);
				this._parameterpage = new DPSlaveParametersPage();
			}
			if(paramFilter == null || !paramFilter(SlaveParams.SlavePrmData.Id, /*compPath*/paramFParameterPar)) {
				IParameter parameter = connector.HostParameterSet.GetParameter(SlaveParams.SlavePrmData.Id);
				if(parameter != null) {
					// FParameter sits one level below userPrmData, so both lookups must succeed.
					// GetComponent returns null at either level when the component is absent.
					IDataElement prmUserData = helper.GetComponent(parameter, SlavePrmDataComponents.userPrmData.Name);
					if(prmUserData != null) {
						IDataElement fParameter = helper.GetComponent(prmUserData, UsrPrmDataComponents.FParameter.Name);
						if(fParameter != null && fParameter.GetBitSize() > 0) {
							fParameterFactory = new SlaveUsrPrmFactory(helper, SlaveParams.SymbolicValues.Id, true);
							fParameterPage = new DPFParameterPage(this, fParameterFactory);
						}
					}
				}
			}

			// The diagnostic page is shown only together with the parameter page. If the filter
			// hides the parameter page, only the F-parameter page remains, if there is one.
			if(this._parameterpage != null) {
				if(fParameterPage == null) {
					this._pages = new IDPEditorPage[] { this._parameterpage, this._diagPage, };
				} else {
					this._pages = new IDPEditorPage[] { this._parameterpage, this._diagPage, fParameterPage, };
				}
			} else {
				if(fParameterPage != null) {
					this._pages = new IDPEditorPage[] { fParameterPage, };
				} else {
					this._pages = new IDPEditorPage[] { };
				}
			}
		}

		static Guid GUID_SAFETYCONNECTOR = new Guid("{c487c7ed-4480-43ff-a0c4-fb5336be6ddf}");
		public override void Reload()
		{
			try {
				// A page that was filtered out stays null and is never registered, so base.Reload
				// only reloads the other pages.
				if(!this._bInit && this._parameterpage != null) {
					this._parameterpage.register(this, this._factory);
					// When the page is disposed it releases the update handler that register
					// created.
					this._parameterpage.Disposed += delegate { this._parameterpage.unregister(this); };
					this._bInit = true;
				}

				base.Reload();
			} catch(Exception e) {
				APEnvironment.MessageService.Error("Unexpected Error:\n" + e.Message, "Exception");
			}
		}
	}
}
