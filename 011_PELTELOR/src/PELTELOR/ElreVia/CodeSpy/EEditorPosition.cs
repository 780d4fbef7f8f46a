namespace PELTELOR.ElreVia.CodeSpy
{
    /// <summary>
    /// Enumeration of sub-positions to which errors or (in)valid object states can relate.
    /// </summary>
    public enum EEditorPosition
    {
        /// <summary>Value for "undefined"</summary>
        Undefined = 0,
        /// <summary>
        /// Positions in the main CodeSpy view whose enabled or visible state the model can set.
        /// </summary>
        LoadCompiledApplicationSet,
        UnloadCompiledApplicationSet,
        CompareCompileInfo,
        CompareCompileInfoCurrent,
        SortedSignatures,
        FindNearestSymbol,
        Callstack,
        FindSignatureByOffset,
        FindObject,
        TreeTableView,
        LoadingIndicator,
    }
}
