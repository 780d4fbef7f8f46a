using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;

using CodeBaseUI.Loader;

using Dnp3.Client.Bindings;

namespace Dnp3.Client.ModulePages
{
    /// <summary>
    /// Represents the Data Link Layer control.
    /// </summary>
    public partial class OutstationDataLinkLayerControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        #region Fields

        private FormParameterLoader _loader;

        private DeviceBinding.IDeviceAdapter _deviceAdapter;

        private int _projectHandle;

        private Guid _parentObjectGuid;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OutstationDataLinkLayerControl" /> class.
        /// </summary>
        /// <param name="deviceEditorFrame">
        /// The device editor frame.
        /// </param>
        public OutstationDataLinkLayerControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // InitializeComponent must run first: the loader calls below use these controls and
            // errorProvider, which are null until it has run.
            this.InitializeComponent();

            this._projectHandle = deviceEditorFrame.Editor.ProjectHandle;
            // The parent GUID is read only here. The help URL and the IP/port visibility check
            // both look up the parent through this cached value.
            this._parentObjectGuid = deviceEditorFrame.Editor.GetObjectToRead().ParentObjectGuid;

            // The lookups in this class cast results to OutstationBinding and Dnp3ClientBinding,
            // so both types are registered on one adapter.
            this._deviceAdapter = AP.Deps.DeviceAdapterFactory.Create();
            this._deviceAdapter.AddDeviceBindType(typeof(Dnp3ClientBinding));
            this._deviceAdapter.AddDeviceBindType(typeof(OutstationBinding));

            this._loader = new FormParameterLoader(this._deviceAdapter, deviceEditorFrame.Editor, this.errorProvider, 0);

            // These four addressing parameters are loaded before the check below, so they are
            // loaded for every station.
            this._loader.LoadControl("AddressOutstation", destinyControl, destinyLabel);
            this._loader.LoadControl("IPAddress", this.ipControl, this.ipLabel);
            this._loader.LoadControl("TcpPort", this.portControl, this.portLabel);
            this._loader.LoadControl("KeepAlive", this.keepAliveControl, this.keepAliveLabel);
            
            // "as" gives null when no device is found or the first one is not an
            // OutstationBinding. In that case the confirmation parameters are still loaded.
            var outstationBinding = this._deviceAdapter.LoadDevices(this._projectHandle, deviceEditorFrame.Editor.ObjectGuid).FirstOrDefault() as OutstationBinding;
            // Returning here means LoadControl is never called for the four confirmation
            // parameters. Any setup that must run for every station has to go above this check.
            if (outstationBinding != null && outstationBinding.VerifyParentIsTerminal())
            {
                this.confirmationMessagesGb.Visible = false;
                return;
            }
            
            this._loader.LoadControl("SendsConfirmedUserDataFrames", this.modeControl, this.modeLabel);
            this._loader.LoadControl("MaximumRetries", this.retriesControl, this.retriesLabel);
            this._loader.LoadControl("ConfirmationTimeout", this.timeoutConfirmationControl, this.timeoutConfirmationLabel);
            this._loader.LoadControl("ConnenctionTimeout", this.timeoutConnectionControl, this.timeoutConnectionLabel);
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
            // Help is located only through GetOnlineHelpUrl.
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
            // The parent binding is looked up again on every call. "as" also accepts types derived
            // from Dnp3ClientBinding.
            var terminalBinding = this._deviceAdapter.LoadDevices(this._projectHandle, this._parentObjectGuid).FirstOrDefault() as Dnp3ClientBinding;

            string uriFormat = string.Empty;
            if (terminalBinding == null)
            {
                // A missing parent binding also selects the in-terminal topic.
                uriFormat = "{0}::/Data_Link_Layer_In_Terminal.htm";
            }
            else 
            { 
                uriFormat = "{0}::/Data_Link_Layer.htm"; 
            }

            // Gives "Veltebex.Hadron.Dnp3.Client.chm::/Data_Link_Layer.htm" when the parent is a
            // client binding.
            return string.Format(
                CultureInfo.InvariantCulture,
                uriFormat,
                "Veltebex.Hadron.Dnp3.Client.chm");
        }

        /// <summary>
        /// Reloads the values from the bindings.
        /// </summary>
        public void Reload()
        {
            this._loader.Reload();
            // IP and port visibility is only set here, so the fields keep their designer
            // visibility until the first Reload.
            this.VerifyVisibilityOfIpAndPort();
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
            // Only the position is passed on; length is ignored.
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

        private void VerifyVisibilityOfIpAndPort()
        {
            var binding = this._deviceAdapter.LoadDevices(this._projectHandle, this._parentObjectGuid).FirstOrDefault();
            // This requires the exact type, so a parent of a derived binding type hides IP and
            // port. A missing parent hides them too.
            var isOk = binding != null && binding.GetType() == typeof(Dnp3ClientBinding);
            this.ipControl.Visible = isOk;
            this.ipLabel.Visible = isOk;
            this.portControl.Visible = isOk;
            this.portLabel.Visible = isOk;
        }
        #endregion
    }
}
