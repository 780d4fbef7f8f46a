namespace Iec104.Server.Bindings
{
    using CodeBaseUI.Grid;

    /// <summary>
    /// Event classes
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags", Target = "Iec104.Server.Bindings.Iec104EventClass", Justification = "This enumeration cannot have combined items.")]
    public enum Iec104SelectRequiredOption
    {
        /// <summary>
        /// Selection fields are not filled by the sending station
        /// </summary>
        [DescriptionLocalized(typeof(Strings), nameof(Strings.Iec104SelectRequired_False))]
        False,

        /// <summary>
        /// Selection fields are filled by the sending station
        /// </summary>
        [DescriptionLocalized(typeof(Strings), nameof(Strings.Iec104SelectRequired_True))]
        True,
    }
}
