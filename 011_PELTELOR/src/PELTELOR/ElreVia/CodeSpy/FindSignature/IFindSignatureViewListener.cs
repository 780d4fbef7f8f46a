using PELTELOR.ElreVia.CodeSpy.Nodes;

namespace PELTELOR.ElreVia.CodeSpy.FindSignature
{
    /// <summary>
    /// Interface expected by the codespy views. Defines the methods available to the views to as commands from the frontend.
    /// </summary>
    public interface IFindSignatureViewListener
    {
        /// <summary>
        /// Searches using the specified string to search.
        /// </summary>
        /// <param name="stStringToSearch">The string to search.</param>
        void Search(string stStringToSearch);

        /// <summary>
        /// Handles node selection event from a find signature tabpanel.
        /// </summary>
        /// <param name="node">the selected node.</param>
        void NodeSelected(ILanguageModelNode node);

        /// <summary>
        /// Opens the signature.
        /// </summary>
        void OpenSignature();

        /// <summary>
        /// Applies the filter.
        /// </summary>
        /// <param name="stFilter">The filter to apply.</param>
        void ApplyFilter(string stFilter);

        /// <summary>
        /// Clears the table.
        /// </summary>
        void ClearTable();

        /// <summary>
        /// Sorts the with the specified column.
        /// </summary>
        /// <param name="iWwhichColumn">Column to sort.</param>
        void Sort(int iWwhichColumn);
    }
}
