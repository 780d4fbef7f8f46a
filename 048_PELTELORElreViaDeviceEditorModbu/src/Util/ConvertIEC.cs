/*
 * Converts between IEC literal text and .NET values. Two converters are fetched from the language
 * model manager when the class is first used, and every call shares them: one parses IEC text into
 * integers and booleans, the other renders strings and booleans as IEC text. The Try methods
 * report bad input through their return value and leave the out value at its default instead of
 * throwing. GetTypeClass tells Format which rendering to use.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util
{
  internal static class ConvertIEC
  {
    private static readonly IConverterFromIEC fromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
    private static readonly IConverterToIEC toIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);

    public static bool TryParseNumeric<T>(string stIEC, out T numericValue) where T : IConvertible
    {
      if (String.IsNullOrEmpty(stIEC))
      {
        numericValue = default(T);
        return false;
      }

      try
      {
        Object tmp = null;
        TypeClass typeKind;
        // GetInteger returns the parsed value as an object, and ToType then widens or narrows it
        // to T. Any parse or conversion exception is caught below.
        fromIEC.GetInteger(stIEC, out tmp, out typeKind);
        if (tmp is IConvertible)
        {
          IConvertible conv = tmp as IConvertible;
          numericValue = (T)conv.ToType(typeof(T), null);
          return true;
        }
        else
        {
          numericValue = default(T);
          return false;
        }
      }
      catch (Exception)
      {
        numericValue = default(T);
        return false;
      }
    }

    /// <summary>
    /// Works like the first overload but keeps a value too large for T apart from other failures.
    /// If the text parses to 300 and T is byte, ToType throws OverflowException, giving false with
    /// overflow true. Text that does not parse gives false with overflow false.
    /// </summary>
    public static bool TryParseNumeric<T>(string stIEC, out T numericValue, out bool overflow) where T : IConvertible
    {
      if (String.IsNullOrEmpty(stIEC))
      {
        numericValue = default(T);
        overflow = false;
        return false;
      }

      try
      {
        Object tmp = null;
        TypeClass typeKind;
        fromIEC.GetInteger(stIEC, out tmp, out typeKind);
        if (tmp is IConvertible)
        {
          IConvertible conv = tmp as IConvertible;
          try
          {
            numericValue = (T)conv.ToType(typeof(T), null);
            overflow = false;
            return true;
          }
          catch (System.OverflowException)
          {
            numericValue = default(T);
            overflow = true;
            return false;
          }
        }
        else
        {
          numericValue = default(T);
          overflow = false;
          return false;
        }
      }
      catch (Exception)
      {
        numericValue = default(T);
        overflow = false;
        return false;
      }
    }

    public static bool TryConvert(object obj, Type targetType, out object objectValue)
    {

      try
      {
        if (obj is IConvertible)
        {
          IConvertible conv = obj as IConvertible;
          objectValue = conv.ToType(targetType, null);
          return true;
        }
        else
        {
          objectValue = null;
          return false;
        }
      }
      catch (Exception)
      {
        objectValue = null;
        return false;
      }

    }

    /// <summary>
    /// Parses the type text as a type declaration and returns its class. The scanner and parser are
    /// created outside the try, so only errors raised while parsing fall back to Any. A parser that
    /// is not an IParser2, or a null result, also gives Any.
    /// </summary>
    public static TypeClass GetTypeClass(string typeString)
    {
      IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(typeString, false, false, false, false);
      IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
      try
      {
        if (parser != null)
        {
          ICompiledType ct = parser.ParseTypeDeclaration();
          if (ct != null)
          {
            return ct.Class;
          }
        }
      }
      catch (Exception)
      {
      }
      //fallback:
      return TypeClass.Any;
    }

    public static bool TryParseString(string stIEC, out string stValue)
    {
      // Only the first and last characters are removed, so 'abc' becomes abc. Null or unquoted
      // text returns false with a null value.
      if(stIEC is string && stIEC.StartsWith("'") && stIEC.EndsWith("'"))
      {
        stValue = stIEC.Substring(1, stIEC.Length - 2);
        return true;
      }
      stValue = null;
      return false;
    }

    public static bool TryParseBool(string stIEC, out bool bValue)
    {
      try
      {
        bValue = fromIEC.GetBoolean(stIEC);
        return true;
      }
      catch (Exception)
      {
        bValue = false;
        return false;
      }
    }
    internal static string Format(object propertyValue, IParameter param)
    {
      TypeClass type = GetTypeClass(param.BaseType);
      if (type == TypeClass.STRING)
      {
        // STRING types go through the IEC converter. BOOL requires a boxed bool, otherwise the
        // cast throws. Every other type uses the value's own ToString.
        return toIEC.GetSingleByteString(propertyValue.ToString());
      }
      else if (type == TypeClass.BOOL)
      {
        return toIEC.GetBoolean((bool) propertyValue);
      }
      else
      {
        return propertyValue.ToString();
      }
    }
  }
}
