using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.Loader;
using DeviceBinding;

namespace Dnp3.Server.ModulePages
{
    /// <summary>
    ///  Data link layer user control registration.
    /// </summary>
    public partial class ClientConnectedDataLinkLayerControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Initialize the ClientConnectedDataLinkLayerControl class.
        /// </summary>
        /// <param name="deviceEditorFrame">The device editor frame.</param>
        public ClientConnectedDataLinkLayerControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // InitializeComponent must run first, because the loader below binds to the controls
            // and errorProvider that it creates.
            InitializeComponent();

            // OnObjectModified compares against this guid, so only edits to the parent object
            // change which address fields are enabled.
            _parentGuid = deviceEditorFrame.Editor.GetObjectToRead().ParentObjectGuid;
            int projectHandle = deviceEditorFrame.Editor.ProjectHandle;

            // Both binding types are registered before LoadDevices, so the adapter can build the
            // parent binding as a Dnp3ServerBinding.
            _deviceAdapter = AP.Deps.DeviceAdapterFactory.Create();
            _deviceAdapter.AddDeviceBindType(typeof(Bindings.Dnp3ServerBinding));
            _deviceAdapter.AddDeviceBindType(typeof(Bindings.ClientConnectedSettingsBinding));

            // First() throws if no device is loaded, and the 'as' cast gives null if the first
            // device is not a Dnp3ServerBinding.
            _serverBinding = _deviceAdapter.LoadDevices(projectHandle, _parentGuid, true).First() as Bindings.Dnp3ServerBinding;

            // The errorProvider lets the loader flag invalid values next to the controls on this
            // page.
            _loader = new FormParameterLoader(_deviceAdapter, deviceEditorFrame.Editor, errorProvider, 0, false, false);

            // The loader looks up each key, so every key must match its parameter name exactly as
            // written.
            _loader.LoadControl("AddressOutstation", originControl, originLabel);
            _loader.LoadControl("AddressMaster", destinyControl, destinyLabel);
            _loader.LoadControl("IPAddressMaster", clientIPControl, clientIPLabel);
            _loader.LoadControl("ListenPort", listenPortControl, listenPortLabel);
            _loader.LoadControl("EnableMasterAddressValidation", validateDNPAddressesControl);
            _loader.LoadControl("EnableSelfAddress", enablesSelfAddressingControl);
            _loader.LoadControl("KeepAlive", keepAliveControl, keepAliveLabel);
            _loader.LoadControl("SendsConfirmedUserDataFrames", modeControl, modeLabel);
            _loader.LoadControl("LinkLayerConfimationRetries", retriesControl, retriesLabel);
            _loader.LoadControl("LinkLayerConfirmationTimeout", timeOutControl, timeOutLabel);

            // This keeps the IP and listen port enable state current when ConnectionMode is
            // changed elsewhere while the page is open.
            AP.Deps.ObjectMgr.ObjectModified += this.OnObjectModified;
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        public void Reload()
        {
            // Atualiza o valor da propriedade disponibilidade de acordo com o valor selecionado na propriedade
            // ConnectionMode
            VerifyEnabledClientIPAndListenPort();

            // The enable state comes from a fresh read of the server binding before the loader
            // reloads the field values.
            _loader.Reload();
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        public void Save()
        {
            _loader.Save(false, false);
        }

        /// <summary>
        /// Check if gets position in control.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="length">Length.</param>
        /// <returns>Position Result.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public bool CanSelectPosition(long position, int length)
        {
            // Only the position is checked; length is accepted only to fit the caller's signature.
            return _loader.CanSelect(position);
        }

        /// <summary>
        /// Select position.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="length">Length.</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public void SelectPosition(long position, int length)
        {
            _loader.Select(position);
        }

        /// <summary>
        /// Get online help keyword.
        /// </summary>
        /// <returns>Online help keyword.</returns>
        public string GetOnlineHelpKeyword()
        {
            // Help is located by URL only, so no keyword is given.
            return null;
        }

        /// <summary>
        /// Get online help URL.
        /// </summary>
        /// <returns>String: Return URL of the help file related to the DNP3 Server.</returns>
        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            // Gives "<help file>::/Data_Link_Layer.htm", the compiled-help form that opens one
            // topic inside the help file.
            return string.Format(CultureInfo.InvariantCulture, "{0}::/Data_Link_Layer.htm", "Veltebex.Hadron.Dnp3.Server.chm");
        }

        /// <summary>
        /// Invoke method to verify value in sub properties of element "ConnectionMode"
        /// </summary>
        private void VerifyEnabledClientIPAndListenPort()
        {
            // The binding is reloaded first so ConnectionMode is read fresh, not the value cached
            // at construction.
            _deviceAdapter.ReloadDevice(_serverBinding);

            // In Port mode only the listen port is editable, and in any other mode only the remote
            // IP, so exactly one of the two is enabled.
            var isConnectPort = _serverBinding.ConnectionMode == Bindings.Dnp3ConnectionMode.Port;

            // Torna não disponível a edição na propriedade ClientIp e seu label caso selecionado o modo PORT na propriedade ConnectionMode
            clientIPControl.Enabled = !isConnectPort;
            clientIPLabel.Enabled = !isConnectPort;

            // Torna não disponível a edição na propriedade ClientPort e seu label caso selecionado o modo IP na propriedade ConnectionMode
            listenPortControl.Enabled = isConnectPort;
            listenPortLabel.Enabled = isConnectPort;
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        /// <param name="sender">Object send.</param>
        /// <param name="e">Contains information about atualized object.</param>
        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (e.ObjectGuid == _parentGuid)
            {
                // Modifications to any other object are ignored.
                VerifyEnabledClientIPAndListenPort();
            }
        }

        /// <summary>
        /// _deviceAdapter.
        /// </summary>
        private IDeviceAdapter _deviceAdapter;

        /// <summary>
        /// Type of DNP3 Server Device 
        /// </summary>
        private Bindings.Dnp3ServerBinding _serverBinding;

        /// <summary>
        /// Guid da item DNP3 Client Server selecionado.
        /// </summary>
        private Guid _parentGuid;

        /// <summary>
        /// ElreVia Loader.
        /// </summary>
        private FormParameterLoader _loader;
    }
}
