/*
 * Editor page body for the DNP3 server's general settings. The constructor binds the TcpPort and
 * ConnectionMode parameters to a numeric box and a combo box. It does this through a
 * FormParameterLoader over a device adapter that knows Dnp3ServerBinding. Reload, Save and the
 * selection methods delegate to that loader. Changing the combo selection enables or disables the
 * TCP port box.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.Loader;
using DeviceBinding;
using Dnp3.Server.Bindings;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;

namespace Dnp3.Server.ModulePages
{
    public partial class DnpServerGeneralParametersControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Created in the constructor and used by every public method below.
        /// </summary>
        private FormParameterLoader _loader;        

        public DnpServerGeneralParametersControl(IDeviceEditorFrame deviceEditorFrame)
        {
            InitializeComponent();
            IDeviceAdapter deviceAdapter = AP.Deps.DeviceAdapterFactory.Create();
            deviceAdapter.AddDeviceBindType(typeof(Dnp3ServerBinding));
            // Unlike the unsolicited messages control, this loader gets no error provider and no
            // extra argument.
            _loader = new FormParameterLoader(deviceAdapter, deviceEditorFrame.Editor);
            _loader.LoadControl("TcpPort", this.tcpPortNud, tcpPortLabel);
            _loader.LoadControl("ConnectionMode", this.connectionModeCombo, connectionModeLabel);
        }

        public void Reload()
        {
            _loader.Reload();
        }

        public void Save()
        {
            _loader.Save(false);
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public bool CanSelectPosition(long position, int length)
        {
            return _loader.CanSelect(position);
        }

        /// <summary>
        /// Length is ignored; selection goes by position only.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public void SelectPosition(long position, int length)
        {
            _loader.Select(position);
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            return String.Format(
                CultureInfo.InvariantCulture,
                "{0}::/General_Parameters.htm",
                "Veltebex.Hadron.Dnp3.Server.chm"
            );
        }

        /// <summary>
        /// The port box is enabled only when a mode is selected and its integer value differs from
        /// Dnp3ConnectionMode.Port's GetHashCode(). For example, with no selection the box is
        /// disabled, and choosing the Port mode also disables it.
        /// </summary>
        private void OnSelectedValueChanged(object sender, EventArgs e)
        {
            this.tcpPortNud.Enabled = connectionModeCombo.SelectedValue != null && 
                Convert.ToInt32(connectionModeCombo.SelectedValue, System.Globalization.CultureInfo.InvariantCulture) != Dnp3ConnectionMode.Port.GetHashCode();
        }
    }
}
