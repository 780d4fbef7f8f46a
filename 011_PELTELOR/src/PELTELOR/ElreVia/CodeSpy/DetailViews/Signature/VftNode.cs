/*
 * Represents one row of a virtual function table view, holding an offset, a content string and an
 * entry description. The base class is told that column 2 is the link-label column, and
 * Description hands it the same description object. The rendering helpers pass through the
 * description's background color and string tokens.
 */
using System.Drawing;

using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.Controls.Controls;
using System.IO;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
	internal sealed class VftNode : AbstractExportableLinkLabelNode, ITreeTableNode
	{
		#region Methods
		//---------------------------------------------
		internal VftNode(VftTableModel model, int iOffset, string content, VFTableEntryDescription description) :
			base(new int[] { CODIDX_DESCRIPTION })
		{
			_model = model;
			_iOffset = iOffset;
			_stContent = content;
			_description = description;
		}

		internal System.Drawing.Brush GetBackColorBrush()
		{
			// Each call creates a new SolidBrush, which is IDisposable.
			return new SolidBrush(_description.BackgroundColor);
		}

		internal System.Collections.Generic.IEnumerable<AttributedString> GetStringTokens()
		{
			return _description.GetStringTokens();
		}
		//---------------------------------------------
		#endregion Methods

		#region Implementation of ITreeTableNode
		#region Additional Members of ITreeTableNode
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_OFFSET: return _iOffset;
				case COLIDX_CONTENT: return _stContent;
				// Returns the description object itself rather than text, so whatever draws this
				// column gets the whole entry.
				case CODIDX_DESCRIPTION: return _description;
				default: return "??";
			}
		}
		#endregion
		#endregion

		internal const int COLIDX_OFFSET = 0;
		internal const int COLIDX_CONTENT = 1;
		internal const int CODIDX_DESCRIPTION = 2;

		private int _iOffset;
		private string _stContent;
		private VFTableEntryDescription _description;
		private VftTableModel _model;

		#region Implementation of AbstractExportableLinkLabelNode
		internal override ILinkLabelControlContentProvider Description
		{
			get { return _description; }
		}

		internal override void ExportNodeValues(StreamWriter sw, string stDelimiter)
		{
		}
		#endregion

	}
}
