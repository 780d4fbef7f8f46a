namespace PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet
{
    /// <summary>
    /// Enumeration of sub-positions to which errors or (in)valid object states can relate.
    /// </summary>
    public enum EEditorPosition
    {
        /// <summary>Value for "undefined"</summary>
        Undefined = 0,
        /// <summary>
        /// Sections and tables in the precompile set details view.
        /// </summary>
        Statistics,
        ReferencedLibraries,
        Misc,
        SourceLibrary,
        Namespace
    }
}
