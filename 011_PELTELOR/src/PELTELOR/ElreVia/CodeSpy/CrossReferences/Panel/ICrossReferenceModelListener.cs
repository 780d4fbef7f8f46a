namespace PELTELOR.ElreVia.CodeSpy.CrossReferences.Panel
{
    /// <summary>
    /// Defines the interface for classes which want to receive (internal) events from their underlying crossreferences model.
    /// </summary>
    internal interface ICrossReferenceModelListener
    {
        /// <summary>
        /// Sets the specified enabled state in the view.
        /// </summary>
        /// <param name="eEditorPosition">The specified element.</param>
        /// <param name="bEnable">sets the enabled state.</param>
        void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);
    }
}
