using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    /// <summary>
    /// Interface expected by the codespy views. Defines the methods available to the views to as commands from the models.
    /// </summary>
    internal interface ICompareCompileInfoModelListener
    {
        /// <summary>
        /// Sets the table model within the respective CompareCompileInfoCommon object and triggers updating 
        /// the respective table view model.
        /// </summary>
        /// <param name="tableModel">The table model.</param>
        /// <param name="eWhichTableModel">The enum which is used for checking if it is the first or the seconnd table model.</param>
        void                    SetTableModel               (AbstractTreeTableModel tableModel, EEditorPosition eWhichTableModel);

        /// <summary>
        /// Gets the changed tab implicit checkbox state.
        /// </summary>
        /// <returns>True if checked, otherwise false.</returns>
        bool                    GetChangedTabImplicitCheckboxState();
    }
}
