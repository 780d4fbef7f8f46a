/*
 * Binds a J1939 ECU configuration model to the designer-built controls so that edits reach the
 * model as each property changes. register creates an UpdateHandler over the editor and the model,
 * reloads it, and only then hands the model to the binding source inside a BeginInit/EndInit pair.
 * Reload, Save and unregister all forward to that handler, so register must run first. Name text
 * is parsed back from hexadecimal, and toggling the local-device box saves, refreshes the frame's
 * pages and shows or hides the supervision group.
 */
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    [AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/_can_edt_j1939_ecu_general.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/j1939_ecu_general.htm")]
    public partial class ECUEditorPage : EditorPageBase, IEditorPageAppearance
    {
        private UpdateHandler _updateHandler;
        private readonly ECUConfigModel _configModel = new ECUConfigModel();
        private IConnectorEditor _editor;

        public ECUEditorPage()
        {
            InitializeComponent();

            // Index 0 is the Text binding to ulName, which displays with format "X"; this handler
            // turns the typed hex text back into a number, for example "1A" becomes 26.
            _tbName.DataBindings[0].Parse += StringToUIn64_Parse;

            // The list's entries are shown by Value and stored by Key, which overrides the
            // designer's DisplayMember of "Key".
            _cbIndustryGroup.DataSource = _configModel.IndustryGroupList;
            _cbIndustryGroup.DisplayMember = "Value";
            _cbIndustryGroup.ValueMember = "Key";
        }

        private void StringToUIn64_Parse(object sender, ConvertEventArgs e)
        {
            // Only UInt64 targets are converted here; any other target type keeps the default
            // parsing.
            if (e.DesiredType != typeof(System.UInt64))
                return;

            try
            {
                e.Value = UInt64.Parse(e.Value.ToString(), System.Globalization.NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // Bad text, such as "G1" or an empty box, keeps the model's current ulName instead
                // of raising an error.
                e.Value = _configModel.ulName;
            }
        }

        internal void SetEditor(IConnectorEditor editor)
        {
            this._editor = editor;
        }

        public override string PageName
        {
            get
            {
                return Strings.DeviceGeneralPageName;
            }
        }

        public override byte EditorPageSelectionIdentifier
        {
            get
            {
                // 0 = general page
                return 0;
            }
        }

        public override uint EditorPagePosition
        {
            get { return 0; }
        }

        public string PageIdentifier
        {
            get { return "DeviceEditorPage"; }
        }

        /// <summary>
        /// BeginInit holds off binding until the model has been reloaded, so EndInit attaches the
        /// controls to already-loaded values.
        /// </summary>
        internal void register(IConnectorEditor editor)
        {
            ((System.ComponentModel.ISupportInitialize)_slaveConfigBindingSource).BeginInit();

            this._editor = editor;

            _updateHandler = new UpdateHandler(editor,
                _configModel
                );

            this._updateHandler.Reload();

            IConnector connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);

            _slaveConfigBindingSource.DataSource = _configModel;
            ((System.ComponentModel.ISupportInitialize)_slaveConfigBindingSource).EndInit();
        }

        internal void unregister()
        {
            _updateHandler.Dispose();
        }

        public void Reload()
        {
            this._updateHandler.Reload();
        }

        public void Save(bool bCommit)
        {
            this._updateHandler.Save(bCommit);
        }

        private void _ckLocalDevice_CheckStateChanged(object sender, EventArgs e)
        {
            // Saving comes before UpdatePages so that the other pages rebuild from the new
            // local-device state; the cast throws if the frame does not implement
            // IParameterSetEditorFrame2.
            this._updateHandler.SaveData(false);
            ((IParameterSetEditorFrame2)_editor.ConnectorEditorFrame).UpdatePages(_editor);
            // The supervision group is shown only when the device is not local.
            _grpECUSupervision.Visible = !_ckLocalDevice.Checked;
        }
    }

    public static class MessageKeys
    {
        // types for exception message key

        public static readonly string ExceptionMessage = "ExceptionMessage";
    }
}
