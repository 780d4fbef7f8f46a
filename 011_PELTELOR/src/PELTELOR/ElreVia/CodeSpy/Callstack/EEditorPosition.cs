namespace PELTELOR.ElreVia.CodeSpy.Callstack
{
    /// <summary>
    /// Enumeration of sub-positions to which errors or (in)valid object states can relate.
    /// </summary>
    public enum EEditorPosition
    {
        /// <summary>Value for "undefined"</summary>
        Undefined = 0,
        /// <summary>
        /// Positions on the callstack panel that ShowError and SetEnabled can refer to.
        /// </summary>
        StartAddress,
        PasteAddressesFromClipboard,
        GotoPou,
        Export,
    }
}
