/*
 * Tree-table model with name, object, data type and bit-length columns. Every column uses the
 * shared mapping editor, and the name column is drawn with a bold label. Each call to
 * AddSRDOMapping adds one label node as a new root, which keeps references to this model's slave
 * parameter and view.
 */
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Forms
{
    internal class SRDOMappingNodeModel : AbstractTreeTableModel
    {
        /// <summary>
        /// These indexes must match the order of the AddColumn calls below, because
        /// SRDOMappingNode.GetValue switches on them.
        /// </summary>
        public const int COLUMN_NAME = 0;
        public const int COLUMN_OBJECT = 1;
        public const int COLUMN_DATATYPE = 2;
        public const int COLUMN_BITLENGTH = 3;

        public SRDOMappingNodeModel(TreeTableView view, CANSlaveParameter slaveParameter)
        {
            SlaveParameter = slaveParameter;
            View = view;

            UnderlyingModel.AddColumn(Strings.SRDO_ColumnName, System.Windows.Forms.HorizontalAlignment.Left, SrdoTreeTableViewRenderer.BoldLabel, SRDOTreeTableViewMappingEditor.SRDOMappingEditor, true);
            UnderlyingModel.AddColumn(Strings.SRDO_ColumnObject, System.Windows.Forms.HorizontalAlignment.Left, SrdoTreeTableViewRenderer.Label, SRDOTreeTableViewMappingEditor.SRDOMappingEditor, true);
            UnderlyingModel.AddColumn(Strings.SRDO_ColumnType, System.Windows.Forms.HorizontalAlignment.Left, SrdoTreeTableViewRenderer.Label, SRDOTreeTableViewMappingEditor.SRDOMappingEditor, true);
            UnderlyingModel.AddColumn(Strings.SRDO_ColumnBitLength, System.Windows.Forms.HorizontalAlignment.Left, SrdoTreeTableViewRenderer.Label, SRDOTreeTableViewMappingEditor.SRDOMappingEditor, true);
        }

        public CANSlaveParameter SlaveParameter { get; }

        public TreeTableView View { get; }

        /// <summary>
        /// Adds a new root on every call, even when the same item is added twice.
        /// </summary>
        public SRDOMappingLabelNode AddSRDOMapping(bool bPlainObject, SRDOMapping item)
        {
            SRDOMappingLabelNode addTo = new SRDOMappingLabelNode(this, bPlainObject, item);
            UnderlyingModel.AddRootNode(addTo);
            return addTo;
        }
    }
}
