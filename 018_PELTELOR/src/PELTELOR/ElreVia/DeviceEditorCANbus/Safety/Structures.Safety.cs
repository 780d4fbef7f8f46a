namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    /// <summary>
    /// SRDO information direction
    /// </summary>
    public enum InformationDirection : byte
    {
        NONE,
        TX,
        RX
    }

    /// <summary>
    /// identify the SRDO type
    /// </summary>
    public enum SrdoType : byte
    {
        NO_TYPE = 0,
        RX = 1,
        TX = 2
    }
}
