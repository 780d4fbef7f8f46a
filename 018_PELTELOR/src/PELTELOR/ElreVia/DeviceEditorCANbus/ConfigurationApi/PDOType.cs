namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Kind of a PDO. The files name the receive and transmit kinds in several spellings; each spelling is the
    /// same value.
    /// </summary>
    public enum PDOType
    {
        RPDO,
        TPDO,
        APPLICATIONPDO,
        Receive = RPDO,
        RECEIVE = RPDO,
        RxPDO = RPDO,
        Transmit = TPDO,
        TRANSMIT = TPDO,
        TxPDO = TPDO
    }
}
