/*
 * Defines a three-column table model whose rows are added flat as root nodes. The first two
 * columns use the VF table renderer, and the third is a multi-link column. Unlike the other models
 * here, it defines no sorting or export.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Common;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
	public class VftTableModel : AbstractTreeTableModel
	{
		internal VftTableModel()
		{
			this.UnderlyingModel.AddColumn(Strings.ColumnOffset, HorizontalAlignment.Left, VFTableTreeTableViewRenderer.Renderer, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.ColumnContent, HorizontalAlignment.Left, VFTableTreeTableViewRenderer.Renderer, TextBoxTreeTableViewEditor.TextBox, false);
            // Only this column passes true for the last argument and uses the link renderer and
            // editor.
            this.UnderlyingModel.AddColumn(Strings.Description, HorizontalAlignment.Left, MultiLinkLabelTreeTableViewRendererEditor.Renderer, MultiLinkLabelTreeTableViewRendererEditor.Editor, true);
        }

        internal void AddNode(ITreeTableNode node)
        {
            this.UnderlyingModel.AddRootNode(node);
        }
	}
}
