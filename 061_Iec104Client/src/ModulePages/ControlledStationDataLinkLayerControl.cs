/*
 * Binds a controlled station's link-layer settings to a form. A device adapter for the
 * controlled-station settings binding feeds a FormParameterLoader, which ties each named parameter
 * to one input and its label and reports problems through the form's error provider. The loader
 * holds all state after construction, and Reload, Save and the selection calls go straight to it.
 * InitializeComponent has to run before the loader is built, or the inputs handed to it would
 * still be null.
 */
namespace Iec104.Client.ModulePages
{
    using System.Windows.Forms;

    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Views;

    using CodeBaseUI.Loader;

    public partial class ControlledStationDataLinkLayerControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        private FormParameterLoader _loader;

        public ControlledStationDataLinkLayerControl(IDeviceEditorFrame deviceEditorFrame)
        {
            this.InitializeComponent();

            var deviceAdapter = AP.Deps.DeviceAdapterFactory.Create(typeof(Iec104.Client.Bindings.ControlledStationSettingsBinding));

            // Built once per control and kept for its lifetime; every later call uses this same
            // instance.
            this._loader = new FormParameterLoader(deviceAdapter, deviceEditorFrame.Editor, this.errorProvider);

            this._loader.LoadControl("PortNumber", this.portNumberControl, this.portNumberLabel);
            this._loader.LoadControl("IPAddress", this.ipAddressControl, this.ipAddressLabel);
            this._loader.LoadControl("TimeOutT1", this.timeT1Control, this.timeT1Label);
            // T2 and T3 are paired with the acknowledge and test-frame labels, not with labels
            // named after them, so renaming a label must keep this pairing.
            this._loader.LoadControl("TimeOutT2", this.timeT2Control, this.timeOutAcknowledgeLabel);
            this._loader.LoadControl("TimeOutT3", this.timeT3Control, this.timeOutSendTestFrameLabel);
            this._loader.LoadControl("ParameterK", this.parameterKControl, this.parameterKLabel);
            this._loader.LoadControl("ParameterW", this.parameterWControl, this.parameterWLabel);
        }

        public void Reload()
        {
            this._loader.Reload();
        }

        public void Save()
        {
            this._loader.Save();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public bool CanSelectPosition(long position, int length)
        {
            // The position alone decides the answer; the length is accepted to fit the caller's
            // signature and ignored.
            return this._loader.CanSelect(position);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public void SelectPosition(long position, int length)
        {
            this._loader.Select(position);
        }

        // Methods from IHasAssociatedOnlineHelpTopic

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            // A fixed help-file path pointing at this page's topic.
            return "Veltebex.Hadron.Iec104.Client.chm::/ControlledStation_Data_Link_Layer.htm";
        }
    }
}
