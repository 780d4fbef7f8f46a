/*
 * SDO access kind: Readable is 0, Writeable is 1.
 */
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    public enum SdoAccessType
    {
        Readable,
        Writeable
    }
}
