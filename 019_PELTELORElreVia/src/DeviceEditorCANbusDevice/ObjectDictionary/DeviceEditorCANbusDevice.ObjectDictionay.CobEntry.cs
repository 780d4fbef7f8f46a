using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
}
