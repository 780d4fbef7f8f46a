namespace Dnp3.Client.ModulePages
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows.Forms;

    using CodeBaseUI.Loader;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.DeviceEditor;

    using Dnp3.Client.Bindings;

    /// <summary>
    /// Represents the General parameters control.
    /// </summary>
    public partial class TerminalGeneralParametersControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        #region Fields

        private FormParameterLoader _loader;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TerminalGeneralParametersControl" /> class.
        /// </summary>
        /// <param name="deviceEditorFrame">
        /// The device editor frame.
        /// </param>
        public TerminalGeneralParametersControl(IDeviceEditorFrame deviceEditorFrame)
        {
            this.InitializeComponent();

            // This adapter is local and registers only TerminalBinding. Unlike the outstation
            // control, the loader gets no extra constructor argument.
            var deviceAdapter = AP.Deps.DeviceAdapterFactory.Create();
            deviceAdapter.AddDeviceBindType(typeof(TerminalBinding));
            this._loader = new FormParameterLoader(deviceAdapter, deviceEditorFrame.Editor, this.errorProvider);
            this._loader.LoadControl("ClientIPAddress", this.clientAddressControl, this.clientAddressLabel);
            this._loader.LoadControl("Port", this.portNud, this.portLabel);
            this._loader.LoadControl("LinkLayerConfirmationMode", this.modeControl, this.modeLabel);
            this._loader.LoadControl("MaxRetries", this.retriesNud, this.retriesLabel);
            this._loader.LoadControl("ConfirmTimeOut", this.timeOutNud, this.timeOutLabel);
            // The handler is attached after loading, so a selection change raised while loading
            // does not reach it. The initial enabled state is set by Reload.
            this.modeControl.SelectedIndexChanged += new EventHandler(this.OnModeControlSelectedIndexChanged);
        }
        #endregion

        #region Methods

        /// <summary>
        /// This method is not used.
        /// </summary>
        /// <returns>
        /// The associated online help keyword.
        /// </returns>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Returns the topic page path relative to the help file root.
        /// </summary>
        /// <returns>
        /// The associated online help URL.
        /// </returns>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1055:UriReturnValuesShouldNotBeStrings",
            Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0}::/Terminal_General_Parameters.htm",
                "Veltebex.Hadron.Dnp3.Client.chm");
        }

        /// <summary>
        /// Reloads the values from the bindings.
        /// </summary>
        public void Reload()
        {
            this._loader.Reload();
            // This must follow the loader reload so it reads the reloaded mode value.
            this.VerifyEnabledConfirmationMessages();
        }

        /// <summary>
        /// Persists the current data to the bindings.
        /// </summary>
        public void Save()
        {
            this._loader.Save();
        }

        /// <summary>
        /// Determines whether this instance can select object at the specified position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="length">The length.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can select object at the specified position; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage(
            "Microsoft.Usage",
            "CA1801:ReviewUnusedParameters", 
            Justification = "The parameter is being used to represent a method signature.")]
        public bool CanSelectPosition(long position, int length)
        {
            // Only the position decides; length is ignored.
            return this._loader.CanSelect(position);
        }

        /// <summary>
        /// Selects the object at the specified position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="length">The length.</param>
        [SuppressMessage(
            "Microsoft.Usage",
            "CA1801:ReviewUnusedParameters", 
            Justification = "The parameter is being used to represent a method signature.")]
        public void SelectPosition(long position, int length)
        {
            this._loader.Select(position);
        }

        private void OnModeControlSelectedIndexChanged(object sender, EventArgs e)
        {
            this.VerifyEnabledConfirmationMessages();
        }

        private void VerifyEnabledConfirmationMessages()
        {
            // For an enum, GetHashCode returns its underlying integer, so this compares the
            // combo's value with the number for Never. A null SelectedValue converts to 0, and a
            // non-numeric string throws FormatException.
            var isEnabled = !(Convert.ToInt32(this.modeControl.SelectedValue, CultureInfo.InvariantCulture) == Dnp3ConfirmationMode.Never.GetHashCode());
            // Retries and timeout can be edited only when the mode is not Never.
            this.retriesNud.Enabled = isEnabled;
            this.retriesLabel.Enabled = isEnabled;
            this.timeOutNud.Enabled = isEnabled;
            this.timeOutLabel.Enabled = isEnabled;
        }

        #endregion
    }
}
