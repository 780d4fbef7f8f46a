namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// A parameter record of a submodule: its index and its bytes.
    /// </summary>
    internal class RecordData
    {
        internal uint index;
        internal byte[] data = new byte[0];
    }
}
