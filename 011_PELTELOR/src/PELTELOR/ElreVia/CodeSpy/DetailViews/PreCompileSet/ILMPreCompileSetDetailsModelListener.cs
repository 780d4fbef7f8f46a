/*
 * Callbacks from a pre-compile set details model to its view: a table model or visibility per
 * EEditorPosition, plus the source library flag, the namespace and the application GUID.
 */
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet
{
    internal interface ILMPreCompileSetDetailsModelListener
    {
		void SetTableModel(AbstractTreeTableModel tableModel, EEditorPosition eWhichTableModel);

		void SetVisible(EEditorPosition eEditorPosition, bool bVisible);

		void ShowSourceLibrary(bool bSourceLibrary);

		void ShowNamespace(string stNamespace);

		void ShowApplicationGuid(string stApplicationGuid);
    }
}
