namespace CmmsDevice
{
    /// <summary>
    /// Column of a report row inside the report parameter list, in the order the grid shows them.
    /// </summary>
    public enum OutputParametersIndex : short
    {
        ReportParameter = 0,
        VarMappingParameter = 1,
        VarDiagnosticMappingParameter = 2
    }
}
