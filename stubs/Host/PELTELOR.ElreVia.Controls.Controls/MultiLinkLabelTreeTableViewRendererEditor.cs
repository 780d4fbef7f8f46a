// Stands in for the host framework's MultiLinkLabelTreeTableViewRendererEditor: the renderer and editor of cells whose value is a
// row of link labels (an ILinkLabelControlContentProvider); the renderer draws the labels' text.
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class MultiLinkLabelTreeTableViewRendererEditor : LabelTreeTableViewRenderer, ITreeTableViewEditor
	{
		private static readonly MultiLinkLabelTreeTableViewRendererEditor s_instance = new MultiLinkLabelTreeTableViewRendererEditor();

		public static ITreeTableViewRenderer Renderer
		{
			get { return s_instance; }
		}

		public static ITreeTableViewEditor Editor
		{
			get { return s_instance; }
		}

		/// <summary>
		/// The stand-in edits no such cell in place: no edit begins.
		/// </summary>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			return null;
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			return null;
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

		protected override string ConvertToString(object value)
		{
			ILinkLabelControlContentProvider provider = value as ILinkLabelControlContentProvider;
			if (provider == null)
				return base.ConvertToString(value);
			return string.Concat((provider.GetStringTokens() ?? Enumerable.Empty<AttributedString>()).Select(token => token.ToString()));
		}
	}
}
