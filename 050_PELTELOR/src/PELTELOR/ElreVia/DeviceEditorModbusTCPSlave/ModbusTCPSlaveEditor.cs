/*
 * Connector editor for Modbus TCP server devices. It shows a configuration page and a gateway page
 * and hides the generic parameter editor. Reload registers both pages with this editor the first
 * time it runs and then reloads them, while Save passes a commit on to both pages. An exception in
 * either path is shown as an information message instead of propagating.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceEditorModbusTCPSlave.EditorPages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave;

namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave
{
    public class ModbusTCPSlaveEditor : AbstractDeviceEditor
    {
        private readonly ConfigPage _configPage = new ConfigPage();
        private readonly EditorPages.GatewayControl _gatewayPage = new EditorPages.GatewayControl();
        /// <summary>
        /// Set after the first Reload, so the pages are registered only once even though Reload
        /// runs repeatedly.
        /// </summary>
        private bool _bInit;
        
		public override bool HideGenericEditor
		{
			get
			{
				return true;
			}
		}

		public override IEditorPage[] Pages
		{
			get
			{
				return new IEditorPage[] { _configPage , _gatewayPage };
			}
		}

		public override void Reload()
		{
			try
			{
                if (!_bInit)
                {
                    _configPage.register(this);
                    // Each page unregisters from this editor when it is disposed, pairing with the
                    // register call before it.
                    _configPage.Disposed += (object sender, EventArgs e) =>
                    {
                        _configPage.unregister(this);
                    };
                    _gatewayPage.register(this);
                    _gatewayPage.Disposed += (object sender, EventArgs e) =>
                    {
                        _gatewayPage.unregister(this);
                    };
                    _bInit = true;
                }
                _configPage.Reload();
                _gatewayPage.Reload();
			}
			catch (Exception e)
			{
                APEnvironment.MessageService.Information(e.ToString(), "Exception");
			}
		}

		public override void Save(bool bCommit)
		{
            // A save without commit does nothing here.
            if (bCommit)
            {
                try
                {
                    _configPage.Save(bCommit);
                    _gatewayPage.Save(bCommit);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Information(ex.ToString(), "Exception");
                }
            }
        }

        protected override void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
        }
    }
}
