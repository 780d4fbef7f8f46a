using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util
{
    //interface IParamConverter for conversion of values into the type of a parameter
    public interface IParamConverter
    {
        /// <summary>
        /// Converts between a parameter and the value type a model property uses.
        /// </summary>
        object read(IParameter param);
        void save(IParameter param, object pValue);
    }
}
