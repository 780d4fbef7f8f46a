namespace PELTELOR.ElreVia.CodeSpy
{
    /// <summary>
    /// Enumeration of languagemodel signature set types.
    /// </summary>
    public enum ELMPouSetsType
    {
        /// <summary>Value for "undefined"</summary>
        Undefined = 0,

        /// <summary>
        /// Kinds of signature set a details view can represent; Undefined is the default value.
        /// </summary>
        PreCompiledSet,

        CompiledApplicationSet,

        ReferenceContext,

        LoadedCompiledApplicationSet,
    }
}
