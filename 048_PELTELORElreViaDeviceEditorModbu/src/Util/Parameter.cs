/*
 * Gives typed read and write access to device parameters whose values are stored as IEC text.
 * ParameterSetAdapter looks a parameter up by ID and wraps it in a ParamAdapter subclass. Setting
 * Parameter calls Wrap, which parses the text once into a cached field, so the typed value is a
 * snapshot that does not follow later edits. StructParameter does the same for named components of
 * a structured element. Writes turn values back into IEC text, and they do nothing when the
 * parameter does not exist.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util
{
  public class ArrayParameter<T> : ParamAdapter where T : IConvertible
  {
    private T[] _arrayElements;
    protected override void Wrap(IDataElement param)
    {
      if (Exists)
      {
        bool valid = false;
        // CreateNumericArray throws when any element fails to parse. That exception passes out
        // through the Parameter setter and the Read call that created this adapter.
        _arrayElements = ParamUtil.CreateNumericArray<T>(param.Value, out valid);
      }
    }
    public T[] ArrayElements
    {
      get { return _arrayElements; }
    }
    public static implicit operator T[](ArrayParameter<T> param)
    {
      return param.ArrayElements;
    }

    /// <summary>
    /// Array.Resize pads with default(T) or truncates, and creates the array when none was parsed.
    /// For example, [1, 2] with size 4 becomes [1, 2, 0, 0].
    /// </summary>
    internal void AdjustSize(int size)
    {
      if (_arrayElements == null || _arrayElements.Length != size)
      {
        Array.Resize(ref _arrayElements, size);
      }
    }
  }

  public class BooleanParameter : ParamAdapter
  {
    private bool _booleanValue;
    protected override void Wrap(IDataElement param)
    {
      if (Exists)
      {
        // A missing or unparsable value leaves the flag false.
        ConvertIEC.TryParseBool(param.Value, out _booleanValue);
      }
    }

    public bool BooleanValue
    {
      get { return _booleanValue; }
    }

    public static implicit operator bool(BooleanParameter param)
    {
      return param.BooleanValue;
    }
  }

  public class EnumerationParameter<T> : ParamAdapter where T : IConvertible
  {
    /// <summary>
    /// Starts as an empty array and Wrap only replaces it with another array, so EnumValues is
    /// never null.
    /// </summary>
    private ExtEnumerationValue<T>[] _enums = new ExtEnumerationValue<T>[0];
    protected override void Wrap(IDataElement param)
    {

      if (Exists && param.IsEnumeration)
      {
        IEnumerationDataElement ieparam = param as IEnumerationDataElement;
        if (ieparam != null)
        {
          IEnumerationValue[] iEnums = ieparam.EnumerationValues;
          _enums = new ExtEnumerationValue<T>[iEnums.Length];
          for (int i = 0; i < iEnums.Length; i++)
          {
            T value;
            // An entry whose value text does not parse leaves its slot null, so callers must skip
            // null entries.
            if (ConvertIEC.TryParseNumeric<T>(ieparam.GetValueForEnumeration(iEnums[i]), out value))
            {
              _enums[i] = new ExtEnumerationValue<T>(iEnums[i], value);
            }
          }
        }
      }
    }
    public ExtEnumerationValue<T>[] EnumValues
    {
      get { return _enums; }
    }
  }

  public class NumberParameter<T> : ParamAdapter where T : IConvertible
  {
    private T _numericValue;
    private bool valid;

    protected override void Wrap(IDataElement param)
    {
      if (Exists)
      {
        // Valid stays false when the parameter is missing. When parsing fails, the value is
        // default(T).
        valid = ConvertIEC.TryParseNumeric(param.Value, out _numericValue);
      }
    }

    public T NumericValue
    {
      get { return _numericValue; }
    }

    public bool Valid
    {
      get { return valid; }
    }

    public static implicit operator T(NumberParameter<T> param)
    {
      return param.NumericValue;
    }
  }

  public class RangeParameter<T> : ParamAdapter where T : IConvertible
  {
    private T min;
    private T max;

    protected override void Wrap(IDataElement param)
    {
      if (Exists)
      {
        if (param.IsRangeType)
        {
          // If the element is not a range, or a bound does not parse, that bound stays default(T)
          // and nothing signals the failure.
          ConvertIEC.TryParseNumeric<T>(param.MinValue, out min);
          ConvertIEC.TryParseNumeric<T>(param.MaxValue, out max);
        }
      }
    }
    public T Minimum
    {
      get { return min; }
    }

    public T Maximum
    {
      get { return max; }
    }
  }

  public class ParameterSetAdapter
  {
    private readonly IParameterSet2 pset;

    public ParameterSetAdapter(IParameterSet2 pset)
    {
      this.pset = pset;
    }
    #region Read

    public ArrayParameter<T> ReadArray<T>(Int64 paramID) where T : IConvertible
    {
      return new ArrayParameter<T> { Parameter = pset.GetParameter(paramID) };
    }

    /// <summary>
    /// The resize happens even when the parameter is missing, which yields size elements of
    /// default(T).
    /// </summary>
    public ArrayParameter<T> ReadArray<T>(Int64 paramID, int size) where T : IConvertible
    {
      ArrayParameter<T> ap = new ArrayParameter<T> { Parameter = pset.GetParameter(paramID) };
      ap.AdjustSize(size);
      return ap;
    }

    public StructParameter ReadStruct(Int64 paramID)
    {
      return new StructParameter { Parameter = pset.GetParameter(paramID) };
    }

    public NumberParameter<T> ReadNumber<T>(Int64 paramID) where T : IConvertible
    {
      return new NumberParameter<T> { Parameter = pset.GetParameter(paramID) };
    }

    public RangeParameter<T> ReadRange<T>(Int64 paramID) where T : IConvertible
    {
      return new RangeParameter<T> { Parameter = pset.GetParameter(paramID) };
    }

    public BooleanParameter ReadBool(Int64 paramID)
    {
      return new BooleanParameter { Parameter = pset.GetParameter(paramID) };
    }

    public StringParameter ReadString(Int64 paramID)
    {
      return new StringParameter { Parameter = pset.GetParameter(paramID) };
    }

    public EnumerationParameter<T> ReadEnumeration<T>(Int64 paramID) where T : IConvertible
    {
      return new EnumerationParameter<T> { Parameter = pset.GetParameter(paramID) };
    }

    #endregion

    #region Write
    /// <summary>
    /// A byte array that is not exactly four bytes long gives null text. A STRING parameter then
    /// stores '' and any other type stores null.
    /// </summary>
    public void Write(Int64 paramID, byte[] ipBytes)
    {
      String stValue = ParamUtil.CreateArrayStringFromIP(ipBytes);
      Write(paramID, stValue);
    }

    public void Write(Int64 paramID, String txt)
    {
      IParameter param = pset.GetParameter(paramID);
      if (param != null)
      {
        // For STRING parameters the text is placed unchanged between single quotes.
        if (ConvertIEC.GetTypeClass(param.BaseType) == TypeClass.STRING)
        {
          param.Value = "'" + txt + "'";
        }
        else
        {
          param.Value = txt;
        }
      }
    }

    public void Write(Int64 paramID, bool boolValue)
    {
      IParameter param = pset.GetParameter(paramID);
      if (param != null)
      {
        // Format renders the value as an IEC boolean only when the base type is BOOL. Other types
        // get bool's ToString.
        String value = ConvertIEC.Format(boolValue, param);
        param.Value = value;
      }
    }

    public void Write(Int64 paramID, Object value)
    {
      IParameter param = pset.GetParameter(paramID);
      if (param != null)
      {
        String stValue = ConvertIEC.Format(value, param);
        param.Value = stValue;
      }
    }
    #endregion
  }

  public abstract class ParamAdapter
  {
    private IDataElement _parameter;

    protected abstract void Wrap(IDataElement param);

    /// <summary>
    /// Every assignment runs Wrap again, which re-parses the value and replaces the cached typed
    /// value.
    /// </summary>
    public IDataElement Parameter
    {
      get { return _parameter; }
      set
      {
        _parameter = value;
        Wrap(_parameter);
      }
    }

    protected ParamAdapter()
    {
    }

    /// <summary>
    /// Wrap runs inside the base constructor, after derived field initializers but before any
    /// derived constructor body.
    /// </summary>
    protected ParamAdapter(IDataElement param)
    {
      Parameter = param;
    }

    public bool Exists
    {
      get { return Parameter != null; }
    }

    /// <summary>
    /// Returns the raw IEC text, read live, unlike the typed values the subclasses cache.
    /// </summary>
    public String Value
    {
      get { return Exists ? Parameter.Value : null; }
    }
  }

  public static class ParamUtil
  {
    /// <summary>
    /// Gives the IEC array literal of the bytes, "[1, 2, 3]".
    /// </summary>
    public static String CreateIECArray(byte[] values)
    {
      return "[" + String.Join(", ", Array.ConvertAll(values, value => value.ToString())) + "]";
    }

    /// <summary>
    /// Only exactly four bytes are accepted. {1, 2, 3, 4} gives "[1, 2, 3, 4]", and anything else
    /// gives null.
    /// </summary>
    public static String CreateArrayStringFromIP(byte[] ipBytes)
    {
      if (ipBytes != null && ipBytes.Length == 4)
      {
        String stValue = "[" + ipBytes[0].ToString() + ", " +
          ipBytes[1].ToString() + ", " +
          ipBytes[2].ToString() + ", " +
          ipBytes[3].ToString() + "]";
        return stValue;
      }
      else
      {
        return null;
      }
    }

    public static T[] CreateNumericArray<T>(this string stValue, out bool error) where T : IConvertible
    {
      // Runs of whitespace collapse to one space, and the text is split on brackets and commas
      // with empty parts dropped. So "[1, 2 ,3]" yields "1", " 2 " and "3", each passed as it is
      // to TryParseNumeric. stValue must not be null.
      T[] values = Array.ConvertAll<string, T>(Regex.Replace(stValue, @"\s+", " ").Split(new char[] { '[', ',', ']' }, StringSplitOptions.RemoveEmptyEntries), part =>
      {
        T value;
        if (ConvertIEC.TryParseNumeric<T>(part, out value))
        {
          return value;
        }
        else
        {
          // One unparsable part aborts the whole conversion, with the full text in the message.
          // Any array that is returned therefore comes with error set to false.
          throw new Exception("Error converting array: " + stValue);
        }
      });
      error = false;
      return values;
    }
  }

  public class StringParameter : ParamAdapter
  {
    private string _stStringValue;
    protected override void Wrap(IDataElement param)
    {
      if (Exists)
      {
        // An unquoted value sets the cached string to null.
        ConvertIEC.TryParseString(param.Value, out _stStringValue);
      }
    }

    public string StringValue
    {
      get { return _stStringValue; }
    }

    public static implicit operator string(StringParameter param)
    {
      return param.StringValue;
    }
  }

  public class StructParameter : ParamAdapter
  {
    /// <summary>
    /// Nothing is cached here; components are looked up on each Read or Write call.
    /// </summary>
    protected override void Wrap(IDataElement param)
    {
    }

    #region Read
    public NumberParameter<T> ReadNumber<T>(String component) where T : IConvertible
    {
      // The indexer is applied to Parameter, so the struct itself must exist before any component
      // is read or written.
      return new NumberParameter<T>
      {
        Parameter = Parameter[component]
      };
    }

    public BooleanParameter ReadBool(String component)
    {
      return new BooleanParameter
      {
        Parameter = Parameter[component]
      };
    }

    public StringParameter ReadString(String component)
    {
      StringParameter sp = new StringParameter();
      sp.Parameter = Parameter[component];
      return sp;
    }

    public ArrayParameter<T> ReadArray<T>(String component) where T : IConvertible
    {
      return new ArrayParameter<T>
      {
        Parameter = Parameter[component]
      };
    }

    public ArrayParameter<T> ReadArray<T>(String component, int size) where T : IConvertible
    {
      ArrayParameter<T> ap = new ArrayParameter<T>
        {
          Parameter = Parameter[component]
        };
      ap.AdjustSize(size);
      return ap;
    }

    public StructParameter ReadStruct(String component)
    {
      return new StructParameter
      {
        Parameter = Parameter[component]
      };
    }
    #endregion

    #region Write
    /// <summary>
    /// Uses the same quoting rule as ParameterSetAdapter's text Write, and a missing component is
    /// ignored.
    /// </summary>
    public void Write(String component, String txt)
    {
      IDataElement element = Parameter[component];
      if (element != null)
      {
        if (ConvertIEC.GetTypeClass(element.BaseType) == TypeClass.STRING)
        {
          element.Value = "'" + txt + "'";
        }
        else
        {
          element.Value = txt;
        }

      }
    }

    public void Write(String component, IConvertible conv)
    {
      IDataElement element = Parameter[component];
      if (element != null)
      {
        // Numbers are written with the invariant culture and booleans as TRUE/FALSE; no IEC quoting or prefix is added.
        String stValue = conv is bool ? ((bool)conv ? "TRUE" : "FALSE") : Convert.ToString(conv, CultureInfo.InvariantCulture);
        element.Value = stValue;
      }
    }

    #endregion
  }
}
