/*
 * Declares one method that turns an object into a value of the given type.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util
{
    public interface IPropertyConverter
    {
        Object ConvertTo(Object obj, Type type);
    }
}
