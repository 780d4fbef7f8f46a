// Stands in for the host framework's ToolTipCommentSizeCallback: the size the comment part of a tooltip may take.

namespace PELTELOR.ElreVia.Core.Views
{
	public delegate void ToolTipCommentSizeCallback(out int? nCommentWidth, out int? nCommentHeight);
}
