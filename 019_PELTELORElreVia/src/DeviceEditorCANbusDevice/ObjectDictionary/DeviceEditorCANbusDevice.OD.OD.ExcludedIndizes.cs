namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
}
