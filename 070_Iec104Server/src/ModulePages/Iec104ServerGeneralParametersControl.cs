using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using DeviceBinding;
using Iec104.Server.Bindings;
using CodeBaseUI.Loader;
using PELTELOR.ElreVia.Core.Views;
using System.Globalization;

namespace Iec104.Server.ModulePages
{
    /// <summary>
    /// Represents the Iec 104 Server General Parameters control.
    /// </summary>
    public partial class Iec104ServerGeneralParametersControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        private FormParameterLoader _loader;

        /// <summary>
        /// Initializes a new instance of the <see cref="Iec104ServerGeneralParametersControl"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">The device editor frame.</param>
        public Iec104ServerGeneralParametersControl(IDeviceEditorFrame deviceEditorFrame)
        {
            this.InitializeComponent();

            // The server binding type is added to the adapter before the loader is built on it.
            IDeviceAdapter adapter = AP.Deps.DeviceAdapterFactory.Create();
            adapter.AddDeviceBindType(typeof(Iec104ServerBinding));
            // The frame is cast to IEditorView to reach its editor; a frame that does not
            // implement it throws InvalidCastException here.
            this._loader = new FormParameterLoader(adapter, ((IEditorView)deviceEditorFrame).Editor, null);
            // Each parameter name is bound to its input control and its label.
            this._loader.LoadControl("TcpPort", this.tcpPortNud, this.tcpPortLabel);
            this._loader.LoadControl("ConnectionMode", this.connectionModeCombo, this.connectionModeLabel);
        }

        /// <summary>
        /// Reloads values to controls.
        /// </summary>
        public void Reload()
        {
            this._loader.Reload();
        }

        /// <summary>
        /// Saves values from controls.
        /// </summary>
        public void Save()
        {
            this._loader.Save(false, false);
        }

        /// <summary>
        /// Checks whether specified position can be selected.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="length">The length.</param>
        /// <returns>True if the position can be selected, false otherwise.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public bool CanSelectPosition(long position, int length)
        {
            // Only the start position is checked; the length is ignored.
            return this._loader.CanSelect(position);
        }

        /// <summary>
        /// Selects the specified position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="length">The length.</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public void SelectPosition(long position, int length)
        {
            // Selection uses only the start position; the length is ignored.
            this._loader.Select(position);
        }

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// Gets the online help keyword.
        /// </summary>
        /// <returns>The help keyword.</returns>
        public string GetOnlineHelpKeyword()
        {
            // No keyword is given, so help is reached through the URL below.
            return null;
        }

        /// <summary>
        /// Gets the online help URL.
        /// </summary>
        /// <returns>The help URL.</returns>
        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            // Builds a help-file URL of the form file::/topic, formatted with the invariant
            // culture.
            return string.Format(CultureInfo.InvariantCulture, "{0}::/General_Parameters.htm", "Veltebex.Hadron.Iec104.Server.chm");
        }

        #endregion

        private void OnSelectedValueChanged(object sender, EventArgs e)
        {
            // The port field is disabled while no mode is selected or the Port mode is chosen; the
            // selected value is compared with Port as an integer.
            this.tcpPortNud.Enabled = this.connectionModeCombo.SelectedValue != null && Convert.ToInt32(this.connectionModeCombo.SelectedValue, CultureInfo.InvariantCulture) != Iec104ConnectionMode.Port.GetHashCode();
        }
    }
}
