namespace PELTELOR.ElreVia.CodeSpy.CrossReferences.Panel
{
    /// <summary>
    /// Enumeration of sub-positions to which errors or (in)valid object states can relate.
    /// </summary>
    public enum EEditorPosition
    {
        /// <summary>Value for "undefined"</summary>
        Undefined = 0,
        /// <summary>
        /// Actions in a cross reference section that can be enabled or disabled.
        /// </summary>
        CloseSection,
        GoToDeclaration,
        GoToType,
        GoToPou
    }
}
