/*
 * Shows the Modbus start addresses and the overlay option of a ModbusDataModel, which register
 * sets as the source of the binding source. The UpdateHandler created in register loads and saves
 * that model for the editor, so register must run before Reload, Save or unregister.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.EditorPages
{
    public partial class ModbusDataModelControl : UserControl
    {
        ModbusDataModel dataModel = new ModbusDataModel();
        private UpdateHandler updateHandler;
        private ModbusSerialSlaveEditor editor;
        public ModbusDataModelControl()
        {
            InitializeComponent();
        }

        #region Implementation
        internal void register(ModbusSerialSlaveEditor modbusTCPSlaveEditor)
        {
            ((System.ComponentModel.ISupportInitialize)modbusDataModelBindingSource).BeginInit();
            editor = modbusTCPSlaveEditor;
            updateHandler = new UpdateHandler(editor, dataModel);
            // Loading runs before the binding source gets the model, so the controls bind to
            // values that are already loaded.
            updateHandler.Reload();

            editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);

            modbusDataModelBindingSource.DataSource = dataModel;

            ((System.ComponentModel.ISupportInitialize)modbusDataModelBindingSource).EndInit();
        }

        internal void unregister(ModbusSerialSlaveEditor modbusTCPSlaveEditor)
        {
            updateHandler.Dispose();
        }

        public void Reload()
        {
            updateHandler.Reload();
        }

        public void Save(bool bCommit)
        {
            updateHandler.Save(bCommit);
        }
        #endregion
    }
}
