namespace PELTELOR.ElreVia.CodeSpy.FindSignature
{
    /// <summary>
    /// Enumeration of sub-positions to which errors or (in)valid object states can relate.
    /// </summary>
    public enum EEditorPosition
    {
        /// <summary>Value for "undefined"</summary>
        Undefined = 0,
        /// <summary>
        /// Controls of the find signature panel.
        /// </summary>
        SearchString,
        OpenSignature,
    }
}
