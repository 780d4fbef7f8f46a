/*
 * Callbacks the callstack model uses to update its view: error text and enabled state per
 * EEditorPosition, a table model, the start address and the delete button.
 */
using PELTELOR.ElreVia.CodeSpy.Callstack.TableModel;

namespace PELTELOR.ElreVia.CodeSpy.Callstack
{
    internal interface ICallstackModelListener
    {
        void ShowError(EEditorPosition eEditorPosition, string stErrorMsg);
        void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);
        void SetTableModel(CallstackTableModel tableModel);
        void SetStartAddress(ulong ulStartAddress);
        void SetDeleteButtonActive(bool bEnabled);
    }
}
