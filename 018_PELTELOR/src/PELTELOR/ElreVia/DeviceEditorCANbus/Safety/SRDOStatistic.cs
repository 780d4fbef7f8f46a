namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    /// <summary>
    /// Number of receive and transmit SRDOs whose communication settings a CANopen manager downloads.
    /// </summary>
    public struct SRDOStatistic
    {
        public int RxSRDOCount;

        public int TxSRDOCount;
    }
}
