/*
 * Windows Forms body of the client-connected unsolicited message settings page for a DNP3 server
 * device. The constructor binds ten named device parameters to a checkbox and nine numeric
 * controls. It does this through a FormParameterLoader built over a device adapter that knows
 * ClientConnectedSettingsBinding. Reload, Save and the position selection methods all delegate to
 * that loader. The enable checkbox gates the two group boxes, so the retry and trigger settings
 * can only be edited while it is checked.
 */
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.Loader;
using DeviceBinding;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using UtilityUI.Controls;

namespace Dnp3.Server.ModulePages
{
    public partial class ClientConnectedUnsolicitedMessagesControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Holds the parameter-to-control bindings. It is created once in the constructor and used
        /// by every public method.
        /// </summary>
        private FormParameterLoader _loader;

        public ClientConnectedUnsolicitedMessagesControl(IDeviceEditorFrame deviceEditorFrame)
        {
            InitializeComponent();
            IDeviceAdapter deviceAdapter = AP.Deps.DeviceAdapterFactory.Create();
            // Registers the binding type on the adapter before the loader is built on it and the
            // named parameters below are loaded.
            deviceAdapter.AddDeviceBindType(typeof(Dnp3.Server.Bindings.ClientConnectedSettingsBinding));
            _loader = new FormParameterLoader(deviceAdapter, deviceEditorFrame.Editor, errorProvider, 2);
            // InitializeComponent has already run, so the controls and errorProvider passed here
            // exist. Each parameter name is paired with its input control and, from here on, with
            // the label shown next to it.
            _loader.LoadControl("EnableUnsolicitedMessages", enableControl);
            _loader.LoadControl("UnsolRetries", retriesControl, retriesLabel);
            _loader.LoadControl("UnsolTimeOut", timeOutControl, timeOutLabel);
            _loader.LoadControl("UnsolTryAgain", offlineRetryDelayControl, offlineRetryDelayLabel);
            _loader.LoadControl("UnsolTriggerClass1Event", class1QuantityControl, class1QuantityLabel);
            _loader.LoadControl("UnsolTriggerClass2Event", class2QuantityControl, class2QuantityLabel);
            _loader.LoadControl("UnsolTriggerClass3Event", class3QuantityControl, class3QuantityLabel);
            _loader.LoadControl("UnsolTriggerHoldTimeClass1", class1TimeControl, class1TimeLabel);
            _loader.LoadControl("UnsolTriggerHoldTimeClass2", class2TimeControl, class2TimeLabel);
            _loader.LoadControl("UnsolTriggerHoldTimeClass3", class3TimeControl, class3TimeLabel);
        }

        public void Reload()
        {
            _loader.Reload();
        }

        public void Save()
        {
            _loader.Save(false);
        }

        /// <summary>
        /// Only position is used; length is kept so the signature matches the call made from the
        /// page's CanSelect.
        /// </summary>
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

        /// <summary>
        /// Returns null, so no keyword is offered and the topic is given only by GetOnlineHelpUrl.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Joins the compiled help file name and the topic page with the '::/' separator used in
        /// CHM paths. Invariant culture keeps the result independent of the user's locale.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            return String.Format(
                CultureInfo.InvariantCulture,
                "{0}::/Unsolicited_Messages.htm",
                "Veltebex.Hadron.Dnp3.Server.chm"
            );
        }

        /// <summary>
        /// Both group boxes follow the checkbox together. Unchecking it disables every retry and
        /// trigger field in one step, while their values stay as they are.
        /// </summary>
        private void VerifyEnabledControls()
        {
            bool enabled = enableControl.Checked;
            controlGB.Enabled = enabled;
            triggeringConditionsGB.Enabled = enabled;
        }

        /// <summary>
        /// Applies the enabled state when the control first loads, so the group boxes match the
        /// checkbox before any change.
        /// </summary>
        private void ClientConnectedUnsolicitedMessagesLayerControl_Load(object sender, EventArgs e)
        {
            VerifyEnabledControls();
        }

        /// <summary>
        /// Keeps the group boxes in step with every later change of the checkbox, whether it is
        /// made by the user or in code.
        /// </summary>
        private void EnableControl_CheckedChanged(object sender, EventArgs e)
        {
            VerifyEnabledControls();
        }
    }
}
