using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.EditorPages
{
    //Associates an online help topic with the current class. Each time help is requested while an instance of the class has focus the specified help
    //topic is displayed in the help viewer.
    //First string specifies name of the Help project file.
    //The second string points to the html within the online help for ModbusTCP. Slash character (solidus) is required at the beginning.
    [AssociatedOnlineHelpTopic("core_modbus_configuration_editor.chm::/_mod_edt_slave_device_com.htm")]
    [AssociatedOnlineHelpTopic("core.DeviceEditorModbusTCPSlave.editor.chm::/ModbusTCP.htm")]
    public partial class ConfigPage : UserControl, IEditorPage, IEditorPageAppearance
    {
        private UpdateHandler updateHandler;
        private ModbusSerialSlaveEditor editor;
        private ModbusSerialSlaveModel configModel = new ModbusSerialSlaveModel();

        /// <summary>
        /// Default constructor, calling InitializeComponent
        /// </summary>
        public ConfigPage()
        {
            InitializeComponent();
        }

        #region IEditorPage Members

        /// <summary>
        /// Identifies editor page
        /// </summary>
        /// <remarks>Required for integration in editor page manager</remarks>
        public string PageIdentifier
        {
            get { return "ModbusSerialSlaveConfigPage"; }
        }

        /// <summary>
        /// Page name
        /// </summary>
        public string PageName
        {
            get { return Strings.ConfigPageName; }
        }

        #endregion

        #region IEditorPageAppearance members

        /// <summary>
        /// The icon of the editor page
        /// </summary>
        public System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The editor page control in the framework tree
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }
        #endregion

        #region Implementation

        /// <summary>
        /// The editor control will be registered with an editor.
        /// </summary>
        /// <param name="modbusSerialSlaveEditor">Device editor</param>
        internal void register(ModbusSerialSlaveEditor modbusSerialSlaveEditor)
        {
            // Setting the DataSource only after ConfigureComponents lets the spinner limits be in
            // place before bound values arrive. A NumericUpDown throws if its Value is set outside
            // Minimum..Maximum.
            ((System.ComponentModel.ISupportInitialize)slaveModelBindingSource).BeginInit();

            this.editor = modbusSerialSlaveEditor;
            // The page model is read from the device parameters before it is bound, so controls
            // show device values from the start.
            updateHandler = new UpdateHandler(editor, configModel);
            updateHandler.Reload();

            IConnector con = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            ConfigureComponents(con);

            slaveModelBindingSource.DataSource = configModel;
            ((System.ComponentModel.ISupportInitialize)slaveModelBindingSource).EndInit();

            modbusDataModelControl.register(modbusSerialSlaveEditor);
        }

        /// <summary>
        /// Unregisters an editor with this control
        /// </summary>
        /// <param name="modbusSerialSlaveEditor">Editor to be unregistered</param>
        internal void unregister(ModbusSerialSlaveEditor modbusSerialSlaveEditor)
        {
            // The handler made in register is released here. Calling Reload or Save after
            // unregister uses a disposed handler.
            updateHandler.Dispose();
            modbusDataModelControl.unregister(modbusSerialSlaveEditor);
        }
        public void Reload()
        {
            // The page model and the nested data model are kept separately, so both must be
            // reloaded and saved.
            updateHandler.Reload();
            modbusDataModelControl.Reload();
        }

        public void Save(bool bCommit)
        {
            updateHandler.Save(bCommit);
            modbusDataModelControl.Save(bCommit);
        }

        public void ConfigureComponents(IConnector con)
        {
            ParameterSetAdapter adapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);

            RangeParameter<uint> timeoutRange = adapter.ReadRange<uint>(ParamIDs.Timeout);
            // Without the timeout parameter, the designer limits of the spinner remain in effect.
            if (timeoutRange.Exists)
            {
                timeOut.DecimalPlaces = 0;
                timeOut.Increment = 500;
                timeOut.Minimum = timeoutRange.Minimum;
                timeOut.Maximum = timeoutRange.Maximum;
            }
            // Only checking the box copies the shown timeout into the model. Unchecking leaves the
            // stored timeout as it was.
            enableTimeOut.CheckedChanged += (delegate(Object o, EventArgs e)
                {
                    if (enableTimeOut.Checked)
                    {
                        configModel.UpdateTimeOut((uint)timeOut.Value);
                    }
                });

            // As the device config sets a limit of 1002, respectively 1010 bytes (to make allowances for headers), we'll just take the lowest value
            // ELREVIA allows up to 1018, later a check version check was added to support this setting
            ushort maxAssemblySize = 1000;
            if (ModbusSerialSlaveModel.GetConfigVersion(con) >= 0x03050100) // ELREVIA 3.5.1.0
            {
                // 1024 * 4 = 4096. Older configurations keep the 1000 cap.
                maxAssemblySize = 1024 * 4;
            }
            RangeParameter<ushort> inputAssemblyRange = adapter.ReadRange<ushort>(ParamIDs.InputAssemblySize);
            if (inputAssemblyRange.Exists)
            {
                // Clamps the device range to the cap and keeps Minimum no higher than Maximum.
                // With a cap of 1000: device 2..5000 gives 2..1000, and device 1200..5000 gives
                // 1000..1000.
                ushort max = (inputAssemblyRange.Maximum <= maxAssemblySize) ? inputAssemblyRange.Maximum : maxAssemblySize;
                ushort min = (inputAssemblyRange.Minimum <= max) ? inputAssemblyRange.Minimum : max;

                inputAssemblySize.Minimum = min;
                inputAssemblySize.Maximum = max;
            }

            // The writable option is offered only if the device has the UpdateableHolding
            // parameter.
            writableCheckBox.Enabled = adapter.ReadRange<ushort>(ParamIDs.UpdateableHolding).Exists;

            RangeParameter<ushort> outputAssemblyRange = adapter.ReadRange<ushort>(ParamIDs.OutputAssemblySize);
            if (outputAssemblyRange.Exists)
            {
                ushort max = (outputAssemblyRange.Maximum <= maxAssemblySize) ? outputAssemblyRange.Maximum : maxAssemblySize;
                ushort min = (outputAssemblyRange.Minimum <= max) ? outputAssemblyRange.Minimum : max;

                outputAssemblySize.Minimum = min;
                outputAssemblySize.Maximum = max;
            }
        }
        #endregion

        private void writableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Writable holding registers and coils appear as outputs (%QW, %QX), otherwise as
            // inputs (%IW, %IX).
            holdingUnitLabel.Text = writableCheckBox.Checked ? "(%QW)" : "(%IW)";
            coilsUnitLabel.Text = writableCheckBox.Checked ? "(%QX)" : "(%IX)";
        }
    }
}
