/*
 * Editor page that shows and edits the serial gateway settings held in a GatewayModel. register
 * creates an UpdateHandler over the model, reloads it, fills the baud rate list from the
 * connector's host parameters and then subscribes to model changes. Reload, Save and unregister
 * all go through that handler, so register must run first. Model changes reach the controls
 * through DisplayValues, and control events write back into the model; the applyValues flag breaks
 * the loop between the two.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave.EditorPages
{
    public partial class GatewayControl : UserControl, IEditorPage, IEditorPageAppearance
    {

        private GatewayModel configModel = new GatewayModel();
        private UpdateHandler updateHandler;

        private ModbusTCPSlaveEditor editor;


        /// <summary>
        /// True while code rather than the user is setting control values; the change handlers
        /// check it so programmatic updates are not written back into the model.
        /// </summary>
        private bool applyValues;

        public GatewayControl()
        {
            InitializeComponent();
        }


        internal void register(ModbusTCPSlaveEditor modbusTCPSlaveEditor)
        {
            this.editor = modbusTCPSlaveEditor;

            this.updateHandler = new UpdateHandler(editor, configModel);
            updateHandler.Reload();

            IConnector con = editor.ConnectorEditorFrame.GetConnector(this.editor.ConnectorId, false);
            // Runs after Reload, since ConfigureComponents reads configModel.Enabled.
            ConfigureComponents(con);

            this.configModel.PropertyChanged += new PropertyChangedEventHandler(ConfigModel_PropertyChanged);
            // Explicit first display, because the subscription above only reacts to later changes.
            this.DisplayValues();
        }

        private void ConfigModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.DisplayValues();
        }

        private void DisplayValues()
        {
            // Blocks re-entry: a model change raised while the controls are being filled is
            // ignored.
            if (!applyValues)
            {
                applyValues = true;

                EnableCheckBox.Checked = this.configModel.Active;
                // ComPort must lie in the 0 to 255 range set in ConfigureComponents, or the
                // NumericUpDown setter throws.
                ComPortNumericUpDown.Value = this.configModel.ComPort;

                // Port and baud rate are editable only when the gateway exists and is active; with
                // Enabled true and Active false only the check box stays usable.
                ComPortNumericUpDown.Enabled = this.configModel.Active && this.configModel.Enabled;
                BaudrateComboBox.Enabled = this.configModel.Active && this.configModel.Enabled;

                // Any exception from the selection is swallowed so applyValues is still reset
                // below; otherwise every handler would keep ignoring user input.
                try
                {
                    BaudrateComboBox.SelectedValue = this.configModel.BaudRate;
                }
                catch
                {
                }

                applyValues = false;

            }
        }

        private void ConfigureComponents(IConnector con)
        {
            
            this.EnableCheckBox.Enabled = this.configModel.Enabled;
            this.ComPortNumericUpDown.Enabled = this.configModel.Enabled;
            this.BaudrateComboBox.Enabled = this.configModel.Enabled;
            
            this.ComPortNumericUpDown.DecimalPlaces = 0;
            this.ComPortNumericUpDown.Minimum = 0;
            this.ComPortNumericUpDown.Maximum = 255;

            ParameterSetAdapter hostParams = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            EnumerationParameter<UInt32> baudratePar = hostParams.ReadEnumeration<UInt32>(ParamIDs.Baudrate);

            if (baudratePar.EnumValues.Length > 0)
            {
                // Binding the data source changes the selection and raises SelectedIndexChanged;
                // the flag stops that from overwriting the model's BaudRate with the first list
                // entry.
                applyValues = true;
                BaudrateComboBox.DataSource = baudratePar.EnumValues;
                BaudrateComboBox.DisplayMember = "VisibleName";
                BaudrateComboBox.ValueMember = "Value";
                applyValues = false;
            }

        }
        
        internal void unregister(ModbusTCPSlaveEditor modbusTCPSlaveEditor)
        {
            this.updateHandler.Dispose();
        }

        public void Reload()
        {
            this.updateHandler.Reload();
        }

        public void Save(bool bCommit)
        {
            this.updateHandler.Save(bCommit);
        }


        private void EnableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!applyValues)
            {
                this.configModel.Active = this.EnableCheckBox.Checked;
            }
        }

        private void ComPortnumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!applyValues)
            {
                // The 0 to 255 range with no decimal places makes the byte cast exact.
                this.configModel.ComPort = (byte)this.ComPortNumericUpDown.Value;
            }
        }

        private void BaudrateComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!applyValues)
            {
                // The unboxing cast requires the bound Value member to be a UInt32.
                this.configModel.BaudRate = (UInt32)this.BaudrateComboBox.SelectedValue;
            }
        }


        public string PageIdentifier
        {
            get
            {
                return "ModbusTCPSlaveGatewayPage";
            }
        }


        public string PageName
        {
            get
            {
                return Strings.GatewayPageName;
            }
        }


        public System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }


        public System.Windows.Forms.Control Control
        {
            get
            {
                return this;
            }
        }
    }

}
