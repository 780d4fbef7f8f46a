namespace CdsObjectsHelper.Pous
{
    /// <summary>
    /// The IEC 61131-3 languages a POU implementation can be written in.
    /// </summary>
    public enum IecLanguage
    {
        ST,
        FBD,
        IL,
        LD,
        SFC,
        CFC,
        PagedCFC,
        StructuredText = ST,
        [System.Obsolete("SFC is no longer offered for start and cyclic programs.")]
        SequentialFunctionChart = SFC,
        AutomationOrderedListing = IL,
    }
}
