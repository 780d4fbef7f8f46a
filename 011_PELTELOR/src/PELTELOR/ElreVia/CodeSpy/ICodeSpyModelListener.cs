/*
 * Callbacks the code spy model uses to drive its view: table model, enabled and visible state per
 * EEditorPosition, cursor and node selection. It can also show a dialog through the view and get
 * back the DialogResult.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.CodeSpy.Nodes;

namespace PELTELOR.ElreVia.CodeSpy
{
    internal interface ICodeSpyModelListener
    {
        void                SetTableModel(LanguageModelTableModel tableModel);
        void                SetEnabled(EEditorPosition eEditorPosition, bool bEnable);
        void                SetVisible(EEditorPosition eEditorPosition, bool bVisible);
        DialogResult        ShowDialog(CommonDialog dialog);
        void                SetCursor(Cursor cursor);
        void                SelectNode(ILanguageModelNode node);
    }
}
