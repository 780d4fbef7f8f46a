namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
    /// <summary>
    /// Enumeration of entries in a VFT code line.
    /// </summary>
    internal enum EVFTableEntry
    {
        /// <summary>Value for "undefined"</summary>
        Undefined = 0,
        /// <summary>
        /// Kinds of entry in a virtual function table line; Undefined is the default value.
        /// </summary>
        InterfaceOffset,
        InterfaceMethod,
        Method,
        PredefinedInternalMethod,
        Getter,
        Setter
    }
}
