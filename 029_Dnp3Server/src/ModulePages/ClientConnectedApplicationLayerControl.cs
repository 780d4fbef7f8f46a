/*
 * Property page for the application layer settings of a connected client. The constructor builds
 * the designer controls, registers ClientConnectedSettingsBinding with a new device adapter and
 * hands every control to one FormParameterLoader under its parameter name. After that, Reload,
 * Save and the position selection calls just forward to that loader. The help methods supply no
 * keyword and a fixed page inside a compiled help file.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.Loader;
using DeviceBinding;

namespace Dnp3.Server.ModulePages
{
    /// <summary>
    /// Application layer settings of a connected client: section 1 of ClientConnectedSettingsBinding.
    /// </summary>
    public partial class ClientConnectedApplicationLayerControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Created once in the constructor and used by every other member, so it is never null
        /// after construction.
        /// </summary>
        private FormParameterLoader _loader;

        /// <summary>
        /// Same loader pattern as the data link layer page; the keys must match parameter names in
        /// ClientConnectedSettingsBinding.
        /// </summary>
        public ClientConnectedApplicationLayerControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // Must run first, because LoadControl needs the controls that InitializeComponent
            // creates.
            InitializeComponent();
            IDeviceAdapter deviceAdapter = AP.Deps.DeviceAdapterFactory.Create();
            deviceAdapter.AddDeviceBindType(typeof(Dnp3.Server.Bindings.ClientConnectedSettingsBinding));
            // The errorProvider from the designer file goes to the loader so it can mark controls;
            // the final 1 picks the section in the binding.
            _loader = new FormParameterLoader(deviceAdapter, deviceEditorFrame.Editor, errorProvider, 1);
            // Check boxes are passed without a label; the numeric and combo box controls below are
            // passed with theirs.
            _loader.LoadControl("AllowMultiFragmentedResponses", multiFragmentedControl);
            _loader.LoadControl("RequestConfirmationOfMultiFragmentedResponses", confirmMultiFragmentedControl);
            _loader.LoadControl("TXFragmentLength", fragmentLengthControl, fragmentLengthLabel);
            _loader.LoadControl("ConfirmationTimeOut", confirmationTimeOutControl, confirmationTimeOutLabel);
            _loader.LoadControl("EnableTimeSynchronization", timeSynchronizationControl);
            _loader.LoadControl("SynchronizationTimeOut", synchronizationTimeOutControl, synchronizationTimeOutLabel);
            _loader.LoadControl("UseLocalTime", useLocalTimeControl);
            _loader.LoadControl("TimeSyncCmdReceivedInLocalTime", timeSyncInLocalTimeControl);
            _loader.LoadControl("MaximumTimeBetweenSelectAndOperate", selectOperateControl, selectOperateLabel);
            _loader.LoadControl("TransmissionModeAnalogInputEvents", transmissionModeControl, transmissionModeLabel);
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

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public void SelectPosition(long position, int length)
        {
            _loader.Select(position);
        }

        public string GetOnlineHelpKeyword()
        {
            // Returns null, so no keyword is given; the page is named by GetOnlineHelpUrl.
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            // Yields the help file name followed by ::/Application_Layer.htm, formatted with the
            // invariant culture so the result does not vary with locale.
            return String.Format(
                CultureInfo.InvariantCulture,
                "{0}::/Application_Layer.htm",
                "Veltebex.Hadron.Dnp3.Server.chm"
            );
        }
    }
}
