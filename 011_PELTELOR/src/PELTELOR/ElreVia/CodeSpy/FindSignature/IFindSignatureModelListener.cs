namespace PELTELOR.ElreVia.CodeSpy.FindSignature
{
    /// <summary>
    /// Callbacks from the find signature model that update its panel. When
    /// bOpenButtonAsSelectButton is set, the open button acts as a select button. SetTableModel
    /// passes the search results, and ShowCountMatches shows how many matched.
    /// </summary>
    internal interface IFindSignatureModelListener
    {
        /// <summary>
        /// Sets the specified enabled state in the view.
        /// </summary>
        /// <param name="eEditorPosition">The specified element.</param>
        /// <param name="bEnable">sets the enabled state.</param>
        void SetEnabled(EEditorPosition eEditorPosition, bool bEnable, bool bOpenButtonAsSelectButton);

        /// <summary>
        /// Sets the specified focused state in the view.
        /// </summary>
        /// <param name="eEditorPosition">The specified element.</param>
        void SetFocus(EEditorPosition eEditorPosition);

        /// <summary>
        /// Shows the initial string.
        /// </summary>
        /// <param name="cInitialString">The initial string to be searched.</param>
        void ShowInitialString(string cInitialString);

        /// <summary>
        /// Sets the table model holding the search results.
        /// </summary>
        /// <param name="findResultModel">The result model.</param>
        void SetTableModel(FindResultModel findResultModel);

        /// <summary>
        /// Shows the count matches.
        /// </summary>
        /// <param name="iCount">The count matches.</param>
        void ShowCountMatches(int iCount);
    }
}
