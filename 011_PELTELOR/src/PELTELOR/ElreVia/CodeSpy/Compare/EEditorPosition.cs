namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    /// <summary>
    /// Enumeration of sub-positions to which errors or (in)valid object states can relate.
    /// </summary>
    public enum EEditorPosition
    {
        /// <summary>Value for "undefined"</summary>
        Undefined = 0,
        /// <summary>
        /// Positions on the compare page; Missing1 and Missing2 select the first and the second
        /// table model.
        /// </summary>
        Summary,
        Missing1,
        Missing2,
        Aggregated,
        Changed
    }
}
