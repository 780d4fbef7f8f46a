/*
 * Builds a two-column form of labels and editors for the application layer parameters of
 * ClientConnectedSettingsBinding. Loading, validation and saving are left to a FormParameterLoader
 * limited to the application layer group. The constructor creates the loader before adding rows,
 * because each row registers its control with it. Reload, Save and the position queries are
 * forwarded to the loader.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using CodeBaseUI.Loader;
using DeviceBinding;
using Iec104.Server.Bindings;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;

namespace Iec104.Server.ModulePages
{
    /// <summary>
    /// Shows the application layer settings of a connected client: the parameters of the
    /// application layer group of <see cref="ClientConnectedSettingsBinding"/>.
    /// </summary>
    public class ClientConnectedApplicationLayerControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Names of the binding parameters shown as check boxes; each name also becomes the
        /// control's Name. The three arrays are added in order, so check boxes come first, then
        /// numeric fields, then combo boxes.
        /// </summary>
        private static readonly string[] CheckBoxProperties =
        {
            "EnableTimeSynchronization", "UseLocalTime", "TimeSyncCmdReceivedInLocalTime", "EnableEvents"
        };

        private static readonly string[] NumericProperties =
        {
            "MaximumTimeBetweenSelectAndOperate", "MaximumTimeToCompleteACommandExecution"
        };

        private static readonly string[] ComboBoxProperties =
        {
            "TransmissionMode", "TransmissionModeAnalogInputEvents"
        };

        private readonly FormParameterLoader _loader;
        private readonly TableLayoutPanel _layout = new TableLayoutPanel();
        private readonly ErrorProvider _errorProvider = new ErrorProvider();

        public ClientConnectedApplicationLayerControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // Column 0 holds the labels and column 1 the editors. AutoSize with top docking lets
            // the panel grow with each added row.
            _layout.ColumnCount = 2;
            _layout.AutoSize = true;
            _layout.Dock = DockStyle.Top;
            Controls.Add(_layout);
            // Error icons are placed relative to this control.
            _errorProvider.ContainerControl = this;

            IDeviceAdapter deviceAdapter = AP.Deps.DeviceAdapterFactory.Create();
            deviceAdapter.AddDeviceBindType(typeof(ClientConnectedSettingsBinding));
            // Only the application layer group is saved from here; the data link layer page
            // saves the other settings of the same binding.
            _loader = new FormParameterLoader(deviceAdapter, deviceEditorFrame.Editor, _errorProvider, Iec104ServerCommon.ApplicationLayerGroupId);

            foreach (string propertyName in CheckBoxProperties)
            {
                AddRow(propertyName, new CheckBox());
            }
            foreach (string propertyName in NumericProperties)
            {
                AddRow(propertyName, new UtilityUI.Controls.NumericUpDownExtended());
            }
            foreach (string propertyName in ComboBoxProperties)
            {
                AddRow(propertyName, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            }
        }

        public void Reload()
        {
            _loader.Reload();
        }

        public void Save()
        {
            _loader.Save();
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public bool CanSelectPosition(long position, int length)
        {
            // Only the position decides the answer; the length is not passed on.
            return _loader.CanSelect(position);
        }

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
            // Joins the help file from Iec104ServerCommon.HelpFile with the Application_Layer.htm
            // topic, in the file::/topic form.
            return string.Format(CultureInfo.InvariantCulture, "{0}::/Application_Layer.htm", Iec104ServerCommon.HelpFile);
        }

        private void AddRow(string propertyName, Control control)
        {
            // The label gets its text from the parameter's description when it is loaded.
            var label = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
            control.Name = propertyName;
            // RowCount is read before it is incremented, so the label and the control share the
            // next free row. On an empty panel they go to row 0, and RowCount becomes 1.
            _layout.Controls.Add(label, 0, _layout.RowCount);
            _layout.Controls.Add(control, 1, _layout.RowCount);
            _layout.RowCount++;
            // Binds the control to the named parameter once it has its place in the layout.
            _loader.LoadControl(propertyName, control, label);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The ErrorProvider is a component, not a child control, so base.Dispose would not
                // release it.
                _errorProvider.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
