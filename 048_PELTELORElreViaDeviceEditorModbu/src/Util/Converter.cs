/*
 * Property converters for device objects. IPConverter turns a four-byte array into "[a, b, c, d]"
 * text or parses such text back into bytes. The second converter maps an object array to a byte
 * array.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util
{
  class IPConverter : IPropertyConverter
  {
    #region IPropertyConverter Members

    public object ConvertTo(object obj, Type type)
    {
      if (type == typeof(string))
      {
        return ParamUtil.CreateArrayStringFromIP(obj as byte[]);
      }
      else
      {
        bool b;
        return ParamUtil.CreateNumericArray<byte>(obj as String, out b);
      }
    }

    #endregion
  }

  public class ObjectArrayToByteArrayConverter : IPropertyConverter
  {
    #region IPropertyConverter Members

    public object ConvertTo(object obj, Type type)
    {
      object[] values = obj as object[];
      if (values != null)
      {
        return Array.ConvertAll<object, byte>(values, o =>
        {
          // Convert.ToByte throws for any value outside 0 to 255, so one bad element fails the
          // whole conversion.
          return Convert.ToByte(o);
        }
        );
      }
      return null;
    }

    #endregion
  }
}
