namespace PELTELOR.ElreVia.CodeSpy
{
    /// <summary>
    /// Enumeration of pou set types.
    /// </summary>
    public enum ELMPouSetType
    {
        /// <summary>Value for "undefined"</summary>
        Undefined = 0,

        /// <summary>
        /// Kinds of program unit set; Undefined is the default value.
        /// </summary>
        Pool,

        Application,

        Internal,

        Library,

        Predefined,

        LibraryGroup,

        InterfaceGroup,

        Profiler,
    }
}
