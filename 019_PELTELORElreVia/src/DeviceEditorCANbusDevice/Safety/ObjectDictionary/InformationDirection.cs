/*
 * SRDO direction: NONE is 0, TX is 1, RX is 2.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary
{
    public enum InformationDirection
    {
        NONE,
        TX,
        RX
    }
}
