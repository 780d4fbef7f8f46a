/*
 * Declares the callbacks between the sorted signatures model and its view. The model passes a code
 * or variable table model to its listener. The view asks the model to show, sort or export data,
 * and EEditorPosition names which table is meant.
 */
using PELTELOR.ElreVia.CodeSpy.SortedSignatures.TableModel;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.SortedSignatures
{
    internal interface ISortedSignaturesModelListener
    {
		void SetTableModel(CodeTableModel tableModel);
        void SetTableModel(VariableTableModel tableModel);
    }

    internal interface ISortedSignaturesViewListener
    {
        bool ShowSortedSignatures(ILMCompiledApplicationSet compiledApplicationSet);
        void Sort(int iWhichColumn, EEditorPosition eWhichTable);
        void Export(string stFilePath, EEditorPosition eWhichTableModel);
    }

    public enum EEditorPosition
    {
        /// <summary>
        /// Zero means that no table is selected.
        /// </summary>
        Undefined = 0,
        Code = 1,
        Variables = 2
    }
}
