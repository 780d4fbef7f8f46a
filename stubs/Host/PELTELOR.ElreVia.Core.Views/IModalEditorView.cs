// Stands in for the host framework's IModalEditorView: an editor view that shows its object on tabs.

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IModalEditorView
	{
	}
}
