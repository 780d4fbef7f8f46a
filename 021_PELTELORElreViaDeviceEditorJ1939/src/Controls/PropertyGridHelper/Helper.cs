/*
 * Classifies a Type by its TypeCode. The property descriptor uses these checks to decide which
 * values travel through the grid as text and which accept a comma as decimal separator.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
  public static class Helper
  {
    public static Boolean IsNumericType(Type type)
    {
      // Enums report the TypeCode of their underlying integer, so they count as numeric here too;
      // null gives TypeCode.Empty and false.
      switch (Type.GetTypeCode(type))
      {
        case TypeCode.SByte:
        case TypeCode.Byte:
        case TypeCode.Int16:
        case TypeCode.UInt16:
        case TypeCode.Int32:
        case TypeCode.UInt32:
        case TypeCode.Int64:
        case TypeCode.UInt64:
        case TypeCode.Decimal:
        case TypeCode.Single:
        case TypeCode.Double:
          return true;
        default:
          return false;
      }
    }

    public static Boolean IsFloatingType(Type type)
    {
      switch (Type.GetTypeCode(type))
      {
        case TypeCode.Decimal:
        case TypeCode.Single:
        case TypeCode.Double:
          return true;
        default:
          return false;
      }
    }

  }
}
