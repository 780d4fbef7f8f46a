using PELTELOR.ElreVia.CodeSpy.CrossReferences.Nodes;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CodeSpy.CrossReferences.TableModel
{
    /// <summary>
    /// This class represents the cross reference table model.
    /// It contains the table model presentation columns and the cross reference nodes.
    /// </summary>
    public class CrossReferencesTableModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Column order here must match the COLIDX constants in CrossRefNode: unit name 0, library
        /// 1, access 2. All three columns are read-only.
        /// </summary>
        internal CrossReferencesTableModel()
        {
            UnderlyingModel.AddColumn(Strings.CrossReferencesPOU, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.ColumnLibrary_Titel, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.CrossReferencesAccess, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Every reference is a root node; the table is a flat list with no nesting.
        /// </summary>
        internal void AddCrossRefNode(CrossRefNode crossRefNode)
        {
            UnderlyingModel.AddRootNode(crossRefNode);
        }
    }
}
