/*
 * Pairs the identifier, visible name and description of an enumeration entry with a typed value.
 * The texts are copied once at construction, so later changes to the source entry are not seen.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util
{
  public class ExtEnumerationValue<T> : IEnumerationValue
  {
    private readonly string _identifier;
    private readonly string _visibleName;
    private readonly string _description;
    private readonly T _value;

    public ExtEnumerationValue(IEnumerationValue iEnum, T value)
    {
      _identifier = iEnum.Identifier;
      _visibleName = iEnum.VisibleName;
      _description = iEnum.Description;
      _value = value;
    }

    #region IEnumerationValue Members

    /// <summary>
    /// Holds the typed value that EnumerationParameter parsed from the entry's IEC text.
    /// </summary>
    public T Value
    {
      get { return _value; }
    }

    public string Identifier
    {
      get { return _identifier; }
    }

    public string VisibleName
    {
      get { return _visibleName; }
    }

    public string Description
    {
      get { return _description; }
    }

    #endregion
  }

}
