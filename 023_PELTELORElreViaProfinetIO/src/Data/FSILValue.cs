namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// The safety integrity level of a safety (F) submodule, as its F-parameters encode it.
    /// </summary>
    internal enum FSILValue
    {
        SIL1 = 0,
        SIL2 = 1,
        SIL3 = 2,
        Not_Applicable = 3
    }
}
