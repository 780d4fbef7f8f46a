/*
 * Editor page part that binds its designer-made controls to a ModbusDataModel through a
 * BindingSource. register creates an UpdateHandler over the model and reloads it; Reload, Save and
 * unregister delegate to that handler, so register must run before them.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;

namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave.EditorPages
{
    public partial class ModbusDataModelControl : UserControl
    {

        private ModbusDataModel dataModel = new ModbusDataModel();

        private UpdateHandler updateHandler;

        private ModbusTCPSlaveEditor editor;


        public ModbusDataModelControl()
        {
            InitializeComponent();
        }

        internal void register(ModbusTCPSlaveEditor modbusTCPSlaveEditor)
        {
            ((System.ComponentModel.ISupportInitialize)this.modbusDataModelBindingSource).BeginInit();

            this.editor = modbusTCPSlaveEditor;

            this.updateHandler = new UpdateHandler(editor, dataModel);

            this.updateHandler.Reload();

            IConnector con = editor.ConnectorEditorFrame.GetConnector(this.editor.ConnectorId, false);

            // Assigned after Reload and inside BeginInit/EndInit, so the bindings pick up the
            // loaded values once initialization ends; edits then flow back through the designer's
            // OnPropertyChanged bindings.
            this.modbusDataModelBindingSource.DataSource = dataModel;

            ((System.ComponentModel.ISupportInitialize)this.modbusDataModelBindingSource).EndInit();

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
    }
}
