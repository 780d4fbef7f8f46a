/*
 * Tree model behind the SRDO add dialog. The constructor registers four labelled, non-editable
 * columns. AddSRDONode wraps an SRDO in an SRDONode, whose mapping children come from the SRDO's
 * MappingList, and adds it as a root. NumberOfItems counts the roots added.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Forms
{
    class SRDONodeModel : AbstractTreeTableModel
    {
        /// <summary>
        /// These indices must match the order of the AddColumn calls below; SRDONode fills only
        /// COLUMN_NAME, while mapping nodes fill all four.
        /// </summary>
        public const int COLUMN_NAME = 0;
        public const int COLUMN_OBJECT = 1;
        public const int COLUMN_INVERSEOBJECT = 2;
        public const int COLUMN_BITLENGTH = 3;
        public TreeTableView View { get; }
        
        
        public SRDONodeModel(TreeTableView view)
        {
            this.View = view;
            // A text-box editor is attached, but both node types return false from IsEditable, so
            // cells are never edited.
            UnderlyingModel.AddColumn(Strings.SRDO_ColumnName, HorizontalAlignment.Left, MySRDOLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.SRDO_ColumnObject, HorizontalAlignment.Left, MySRDOLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.SRDO_ColumnInverseObject, HorizontalAlignment.Left, MySRDOLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.SRDO_ColumnBitLength, HorizontalAlignment.Left, MySRDOLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            
        }
        
        
        /// <summary>
        /// SRDO frame added to the model.
        /// </summary>
        /// <param name="item">SRDO to add to the list.</param>
        public SRDONode AddSRDONode(SRDO item)
        {
            SRDONode node = new SRDONode(item);
            // Every SRDO becomes a root, which matches SRDONode.Parent returning null.
            UnderlyingModel.AddRootNode(node);
            // The count only grows, because no removal method exists here.
            this.NumberOfItems++;
            return node;
        }

        public uint NumberOfItems { get; private set; } = 0;
        
    }
}
