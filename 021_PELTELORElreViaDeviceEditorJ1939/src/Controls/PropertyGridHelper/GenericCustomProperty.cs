/*
 * Property entry for an arbitrary data type with optional range checking. A write to Value first
 * passes an optional CheckRangeDelegate, which can reject it outright, and is then clamped to the
 * min and max set by SetRange. Converter and editor are stored as given and handed to the
 * descriptor through the overrides. Every accepted write, clamped or not, raises
 * PropertyValueChanged.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
  public class GenericCustomProperty : CustomProperty
  {
    #region Fields

    private Object _objMin;

    private Object _objMax;

    private TypeConverter _converter;

    private Object _editor;

    #endregion Fields

    #region Delegates

    /// <summary>
    /// Returns false for a value that must be refused entirely rather than clamped.
    /// </summary>
    public delegate Boolean CheckRange(Object value);

    #endregion Delegates

    #region Constructor

    public GenericCustomProperty(uint uiKey, String sName, String sDescription, String sCategory, Object value, Type type)
    {
      _uiKey = uiKey;
      Name = sName;
      Description = sDescription;
      Category = sCategory;
      DataType = type;

      // Written to the field directly, so the initial value skips range checks and raises no
      // event.
      _objValue = value;
    }

    #endregion Constructor

    #region Properties

    public override Object Value
    {
      get { return _objValue; }

      set
      {
        if (CheckRangeDelegate != null && CheckRangeDelegate(value) == false)
        { // völlig ungültigen Wert verweigern
          // The value is dropped without an event, so the old value stays.
          return;
        }
        IComparable minIComparable = _objMin as IComparable;
        IComparable maxIComparable = _objMax as IComparable;
        IComparable valueIComparable = null;

        valueIComparable = value as IComparable;

        // Values that are not IComparable, including null, skip clamping and are stored as they
        // are.
        if (valueIComparable != null)
        {
          // Example: with range 0..100, writing -5 stores 0 and writing 150 stores 100.
          if (minIComparable != null && valueIComparable.CompareTo(minIComparable) < 0)
          { // Wert zu niedrig -> auf minimalen Wert setzen
            _objValue = minIComparable;
            OnPropertyValueChanged(new PropertyValueChangedEventArgs(this));
            return;
          }
          if (maxIComparable != null && valueIComparable.CompareTo(maxIComparable) > 0)
          { // Wert zu hoch -> auf maximalen Wert setzen
            _objValue = maxIComparable;
            OnPropertyValueChanged(new PropertyValueChangedEventArgs(this));
            return;
          }
        }
        _objValue = value;
        OnPropertyValueChanged(new PropertyValueChangedEventArgs(this));
      }
    }

    public CheckRange CheckRangeDelegate { get; set; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Stores the bounds after bringing each non-null bound to DataType, e.g. an int 10 for a
    /// double property becomes 10.0; null leaves that side open. Returns false and keeps the old
    /// bounds when a conversion throws.
    /// </summary>
    public Boolean SetRange(Object min, Object max)
    {
      // prüfen, ob Typ übereinstimmt ...
      if (min != null)
      {
        // null kann immer gesetzt werden
        if (TypeDescriptor.GetReflectionType(min) != DataType)
        {
          // falscher Typ ===> Konvertierung versuchen (wenn IConvertible):
          try
          {
            IConvertible tmpConvertible = min as IConvertible;
            if (tmpConvertible != null)
            {
              min = tmpConvertible.ToType(DataType, null);
            }
          }
          catch
          {
            // Konvertierung nicht möglich:
            return false;
          }
        }
      }
      if (max != null)
      {
        // null kann immer gesetzt werden
        if (TypeDescriptor.GetReflectionType(max) != DataType)
        {
          // falscher Typ ===> Konvertierung versuchen (wenn IConvertible):
          try
          {
            IConvertible tmpConvertible = max as IConvertible;
            if (tmpConvertible != null)
            {
              max = tmpConvertible.ToType(DataType, null);
            }
          }
          catch
          {
            // Konvertierung nicht möglich:
            return false;
          }
        }
      }
      // Both bounds are set together only after both passed, so a failed call changes neither.
      _objMin = min;
      _objMax = max;

      return true;
    }

    public override TypeConverter CustomConverter
    {
      get { return _converter; }
    }

    public void SetCustomConverter(TypeConverter converter)
    {
      _converter = converter;
    }

    public override object CustomEditor
    {
      get { return _editor; }
    }

    public void SetCustomEditor(object editor)
    {
      _editor = editor;
    }

    #endregion Methods
  }
}
