/*
 * Presents the link-layer parameters of a device object as eight input fields, each tied by a
 * parameter name to a FormParameterLoader that reloads, validates and saves them. The constructor
 * loads the parent server binding through a device adapter and subscribes to object changes.
 * Whenever that parent is modified, or Reload runs, the server's connection mode decides whether
 * the IP address field or the port number field is editable. Save and selection requests go
 * straight to the loader, and the object-change subscription is removed when the control is
 * disposed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CodeBaseUI.Helper;
using CodeBaseUI.Loader;
using DeviceBinding;
using Iec104.Server.Bindings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using System.Globalization;
using System.Linq;

namespace Iec104.Server.ModulePages
{
    public partial class ClientConnectedDataLinkLayerControl : System.Windows.Forms.UserControl, IHasAssociatedOnlineHelpTopic
    {
        #region Fields (4)

        /// <summary>
        /// Holds the name-to-control registrations; its Reload, Save, CanSelect, Select and
        /// ValidateControl calls all rely on the names given in the constructor.
        /// </summary>
        private FormParameterLoader _loader;
        private IDeviceAdapter _deviceAdapter;
        /// <summary>
        /// Binding of the parent server object, reloaded before each enablement check so the
        /// connection mode it reports is current.
        /// </summary>
        private Iec104ServerBinding _serverBinding;
        /// <summary>
        /// Guid of the edited object's parent; used both to load the server binding and to filter
        /// object-modified notifications.
        /// </summary>
        private Guid _parentGuid;

        #endregion Fields

        #region Constructors (1)

        public ClientConnectedDataLinkLayerControl(IDeviceEditorFrame deviceEditorFrame)
        {
            InitializeComponent();

            _parentGuid = deviceEditorFrame.Editor.GetObjectToRead().ParentObjectGuid;
            int projectHandle = deviceEditorFrame.Editor.ProjectHandle;
            _deviceAdapter = AP.Deps.DeviceAdapterFactory.Create();
            // Both binding types must be registered before LoadDevices is called.
            _deviceAdapter.AddDeviceBindType(typeof(Iec104ServerBinding));
            _deviceAdapter.AddDeviceBindType(typeof(ClientConnectedSettingsBinding));

            // First throws if the adapter returns no device for the parent; if the first device is
            // not a server binding, the as-cast leaves the field null.
            _serverBinding = _deviceAdapter.LoadDevices(projectHandle, _parentGuid, true).First() as Iec104ServerBinding;

            _loader = new FormParameterLoader(
                    _deviceAdapter,
                    deviceEditorFrame.Editor,
                    errorProvider,
                    0
            );
            // These parameter names must match the ones passed to ValidateControl in
            // LinkLayerTimeOuts_ValueChanged.
            _loader.LoadControl("PortNumber", portNumberControl, portNumberLabel);
            _loader.LoadControl("IPAddress", ipAddressControl, ipAddressLabel);
            _loader.LoadControl("CommonAddressASDU", commonAddressASDUControl, commonAddressASDULabel);
            _loader.LoadControl("TimeOutT1", timeOutSendAPDUControl, timeOutSendAPDULabel);
            _loader.LoadControl("TimeOutT2", timeOutAcknowledgeControl, timeOutAcknowledgeLabel);
            _loader.LoadControl("TimeOutT3", timeOutSendTestFrameControl, timeOutSendTestFrameLabel);
            _loader.LoadControl("ParameterK", maximumDifferenceControl, maximumDifferenceLabel);
            _loader.LoadControl("ParameterW", latestAcknowledgeControl, latestAcknowledgeLabel);

            // ObjectMgr outlives this control, so the handler is detached on Disposed; otherwise
            // the manager would keep the disposed control reachable and keep invoking it.
            AP.Deps.ObjectMgr.ObjectModified += OnObjectModified;
            // All three timeout controls share one handler.
            timeOutSendAPDUControl.ValueChanged += LinkLayerTimeOuts_ValueChanged;
            timeOutAcknowledgeControl.ValueChanged += LinkLayerTimeOuts_ValueChanged;
            timeOutSendTestFrameControl.ValueChanged += LinkLayerTimeOuts_ValueChanged;
            Disposed += (s, e) => { AP.Deps.ObjectMgr.ObjectModified -= OnObjectModified; };
        }

        #endregion Constructors

        #region Methods (17)

        // Public Methods (8) 

        public void Reload()
        {
            // Enablement is refreshed before the loader reloads values, so the editable field
            // matches the server's current mode.
            VerifyEnabledIPAddressAndPortNumber();
            _loader.Reload();
        }

        public void Save()
        {
            _loader.Save();
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public bool CanSelectPosition(long position, int length)
        {
            // The length is ignored; only the start position is checked.
            return _loader.CanSelect(position);
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public void SelectPosition(long position, int length)
        {
            _loader.Select(position);
        }

        public string GetOnlineHelpKeyword()
        {
            // No keyword is given; the topic is identified only by GetOnlineHelpUrl.
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            // Builds "<help file>::/Data_Link_Layer.htm" with the invariant culture so the path
            // does not vary with the user's locale.
            return string.Format(CultureInfo.InvariantCulture, "{0}::/Data_Link_Layer.htm", "Veltebex.Hadron.Iec104.Server.chm");
        }

        // Private Methods (5) 

        private void VerifyEnabledIPAddressAndPortNumber()
        {
            // The binding is reloaded first; otherwise ConnectionMode could be stale after the
            // server object was changed elsewhere.
            _deviceAdapter.ReloadDevice(_serverBinding);
            // In Port mode the port number is enabled and the IP address disabled; any other mode
            // does the opposite, so exactly one of the two fields is editable at a time.
            var isPortMode = _serverBinding.ConnectionMode == Iec104ConnectionMode.Port;
            ipAddressControl.Enabled = !isPortMode;
            ipAddressLabel.Enabled = !isPortMode;
            portNumberControl.Enabled = isPortMode;
            portNumberLabel.Enabled = isPortMode;
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // Modifications of any other object are ignored.
            if (e.ObjectGuid == _parentGuid)
            {
                VerifyEnabledIPAddressAndPortNumber();
            }
        }

        private void LinkLayerTimeOuts_ValueChanged(object sender, EventArgs e)
        {
            // A change to any one timeout revalidates all three, so the validation state of the
            // other two is refreshed as well.
            _loader.ValidateControl("TimeOutT1");
            _loader.ValidateControl("TimeOutT2");
            _loader.ValidateControl("TimeOutT3");
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the errorProvider created in InitializeComponent; base.Dispose then
            // releases the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClientConnectedDataLinkLayerControl));
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.linkLayerGB = new System.Windows.Forms.GroupBox();
            this.linkLayerGBLayout = new System.Windows.Forms.TableLayoutPanel();
            this.portNumberLabel = new System.Windows.Forms.Label();
            this.ipAddressLabel = new System.Windows.Forms.Label();
            this.commonAddressASDULabel = new System.Windows.Forms.Label();
            this.timeOutSendAPDULabel = new System.Windows.Forms.Label();
            this.timeOutAcknowledgeLabel = new System.Windows.Forms.Label();
            this.timeOutSendTestFrameLabel = new System.Windows.Forms.Label();
            this.maximumDifferenceLabel = new System.Windows.Forms.Label();
            this.latestAcknowledgeLabel = new System.Windows.Forms.Label();
            this.portNumberControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.commonAddressASDUControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.timeOutSendAPDUControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.timeOutAcknowledgeControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.timeOutSendTestFrameControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.maximumDifferenceControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.latestAcknowledgeControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.ipAddressControl = new iptb.IPTextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.mainLayout.SuspendLayout();
            this.linkLayerGB.SuspendLayout();
            this.linkLayerGBLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portNumberControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commonAddressASDUControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOutSendAPDUControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOutAcknowledgeControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOutSendTestFrameControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maximumDifferenceControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.latestAcknowledgeControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.linkLayerGB, 0, 0);
            this.mainLayout.Name = "mainLayout";
            // 
            // linkLayerGB
            // 
            resources.ApplyResources(this.linkLayerGB, "linkLayerGB");
            this.linkLayerGB.Controls.Add(this.linkLayerGBLayout);
            this.linkLayerGB.Name = "linkLayerGB";
            this.linkLayerGB.TabStop = false;
            // 
            // linkLayerGBLayout
            // 
            resources.ApplyResources(this.linkLayerGBLayout, "linkLayerGBLayout");
            this.linkLayerGBLayout.Controls.Add(this.portNumberLabel, 0, 0);
            this.linkLayerGBLayout.Controls.Add(this.ipAddressLabel, 0, 1);
            this.linkLayerGBLayout.Controls.Add(this.commonAddressASDULabel, 0, 2);
            this.linkLayerGBLayout.Controls.Add(this.timeOutSendAPDULabel, 0, 3);
            this.linkLayerGBLayout.Controls.Add(this.timeOutAcknowledgeLabel, 0, 4);
            this.linkLayerGBLayout.Controls.Add(this.timeOutSendTestFrameLabel, 0, 5);
            this.linkLayerGBLayout.Controls.Add(this.maximumDifferenceLabel, 0, 6);
            this.linkLayerGBLayout.Controls.Add(this.latestAcknowledgeLabel, 0, 7);
            this.linkLayerGBLayout.Controls.Add(this.portNumberControl, 1, 0);
            this.linkLayerGBLayout.Controls.Add(this.commonAddressASDUControl, 1, 2);
            this.linkLayerGBLayout.Controls.Add(this.timeOutSendAPDUControl, 1, 3);
            this.linkLayerGBLayout.Controls.Add(this.timeOutAcknowledgeControl, 1, 4);
            this.linkLayerGBLayout.Controls.Add(this.timeOutSendTestFrameControl, 1, 5);
            this.linkLayerGBLayout.Controls.Add(this.maximumDifferenceControl, 1, 6);
            this.linkLayerGBLayout.Controls.Add(this.latestAcknowledgeControl, 1, 7);
            this.linkLayerGBLayout.Controls.Add(this.ipAddressControl, 1, 1);
            this.linkLayerGBLayout.Name = "linkLayerGBLayout";
            // 
            // portNumberLabel
            // 
            resources.ApplyResources(this.portNumberLabel, "portNumberLabel");
            this.portNumberLabel.Name = "portNumberLabel";
            // 
            // ipAddressLabel
            // 
            resources.ApplyResources(this.ipAddressLabel, "ipAddressLabel");
            this.ipAddressLabel.Name = "ipAddressLabel";
            // 
            // commonAddressASDULabel
            // 
            resources.ApplyResources(this.commonAddressASDULabel, "commonAddressASDULabel");
            this.commonAddressASDULabel.Name = "commonAddressASDULabel";
            // 
            // timeOutSendAPDULabel
            // 
            resources.ApplyResources(this.timeOutSendAPDULabel, "timeOutSendAPDULabel");
            this.timeOutSendAPDULabel.Name = "timeOutSendAPDULabel";
            // 
            // timeOutAcknowledgeLabel
            // 
            resources.ApplyResources(this.timeOutAcknowledgeLabel, "timeOutAcknowledgeLabel");
            this.timeOutAcknowledgeLabel.Name = "timeOutAcknowledgeLabel";
            // 
            // timeOutSendTestFrameLabel
            // 
            resources.ApplyResources(this.timeOutSendTestFrameLabel, "timeOutSendTestFrameLabel");
            this.timeOutSendTestFrameLabel.Name = "timeOutSendTestFrameLabel";
            // 
            // maximumDifferenceLabel
            // 
            resources.ApplyResources(this.maximumDifferenceLabel, "maximumDifferenceLabel");
            this.maximumDifferenceLabel.Name = "maximumDifferenceLabel";
            // 
            // latestAcknowledgeLabel
            // 
            resources.ApplyResources(this.latestAcknowledgeLabel, "latestAcknowledgeLabel");
            this.latestAcknowledgeLabel.Name = "latestAcknowledgeLabel";
            // 
            // portNumberControl
            // 
            resources.ApplyResources(this.portNumberControl, "portNumberControl");
            this.portNumberControl.Name = "portNumberControl";
            // 
            // commonAddressASDUControl
            // 
            resources.ApplyResources(this.commonAddressASDUControl, "commonAddressASDUControl");
            this.commonAddressASDUControl.Name = "commonAddressASDUControl";
            // 
            // timeOutSendAPDUControl
            // 
            resources.ApplyResources(this.timeOutSendAPDUControl, "timeOutSendAPDUControl");
            this.timeOutSendAPDUControl.Name = "timeOutSendAPDUControl";
            // 
            // timeOutAcknowledgeControl
            // 
            resources.ApplyResources(this.timeOutAcknowledgeControl, "timeOutAcknowledgeControl");
            this.timeOutAcknowledgeControl.Name = "timeOutAcknowledgeControl";
            // 
            // timeOutSendTestFrameControl
            // 
            resources.ApplyResources(this.timeOutSendTestFrameControl, "timeOutSendTestFrameControl");
            this.timeOutSendTestFrameControl.Name = "timeOutSendTestFrameControl";
            // 
            // maximumDifferenceControl
            // 
            resources.ApplyResources(this.maximumDifferenceControl, "maximumDifferenceControl");
            this.maximumDifferenceControl.Name = "maximumDifferenceControl";
            // 
            // latestAcknowledgeControl
            // 
            resources.ApplyResources(this.latestAcknowledgeControl, "latestAcknowledgeControl");
            this.latestAcknowledgeControl.Name = "latestAcknowledgeControl";
            // 
            // ipAddressControl
            // 
            resources.ApplyResources(this.ipAddressControl, "ipAddressControl");
            this.ipAddressControl.IpByteArray = new byte[4];
            this.ipAddressControl.Name = "ipAddressControl";
            this.ipAddressControl.ToolTipText = "";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // ClientConnectedDataLinkLayerControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "ClientConnectedDataLinkLayerControl";
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.linkLayerGB.ResumeLayout(false);
            this.linkLayerGB.PerformLayout();
            this.linkLayerGBLayout.ResumeLayout(false);
            this.linkLayerGBLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portNumberControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commonAddressASDUControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOutSendAPDUControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOutAcknowledgeControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOutSendTestFrameControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.maximumDifferenceControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.latestAcknowledgeControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion
    }
}
