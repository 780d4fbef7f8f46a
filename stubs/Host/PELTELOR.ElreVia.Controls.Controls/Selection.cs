// Stands in for the host framework's Selection, a selected range of an editor's text.

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class Selection
	{
	}
}
