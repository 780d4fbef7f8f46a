/*
 * Adapts a CustomProperty to the PropertyDescriptor the grid reads: name, description, category,
 * read-only state, converter and editor all come from the wrapped property. Numeric types are
 * shown to the grid as strings, so GetValue returns text and SetValue parses it back before the
 * change request and the write. Reset and serialization are switched off.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
  public class CustomPropertyDescriptor : PropertyDescriptor
  {
    #region Constructor

    public CustomPropertyDescriptor(ref CustomProperty Property, Attribute[] attrs) :
      base(Property.Name, attrs)
    {
      this.Property = Property;

    }

    #endregion Constructor

    #region Properties

    public CustomProperty Property
    {
      get;
      private set;
    }

    #endregion Properties

    #region Overrides

    public override TypeConverter Converter
    {
      get
      {
        // A converter set on the property wins; otherwise the default converter for PropertyType
        // is used.
        if (Property.CustomConverter != null)
        {
          return Property.CustomConverter;
        }

        return base.Converter;
      }
    }

    public override object GetEditor(Type editorBaseType)
    {
      if (Property.CustomEditor != null)
      {
        return Property.CustomEditor;
      }

      return base.GetEditor(editorBaseType);
    }

    public override bool CanResetValue(object component)
    {
      return false;
    }

    public override Type ComponentType
    {
      get { return null; }
    }

    public override object GetValue(object component)
    {
      if (Helper.IsNumericType(Property.DataType) == true)
      {
        return Property.Value.ToString();
      }
      return Property.Value;
    }

    public override string Description
    {
      get { return Property.Description; }
    }

    public override string Category
    {
      get { return Property.Category; }
    }

    public override string DisplayName
    {
      get { return Property.Name; }
    }

    public override bool IsReadOnly
    {
      get { return Property.IsReadOnly; }
    }

    public override void ResetValue(object component)
    {
      
    }

    public override bool ShouldSerializeValue(object component)
    {
      return false;
    }

    public override void SetValue(object component, object value)
    {
      if (Helper.IsNumericType(Property.DataType) == true)
      {
        try
        {
          // For numeric types the grid hands back text, because PropertyType reports String for
          // them.
          string s = (string)value;

          if (Helper.IsFloatingType(Property.DataType))
          {
            // Accepts a comma as decimal separator, e.g. "2,5" becomes "2.5", which the
            // invariant-culture parse then reads as 2.5.
            s = s.Replace(',', '.');
          }

          // A value that fails to cast or parse lands in the empty catch, so the property keeps
          // its old value and no event fires.
          object convValue = TypeDescriptor.GetConverter(Property.DataType).ConvertFromInvariantString(s);

          if (Property.OnPropertyValueChanging(convValue))
            Property.Value = convValue;
        }
        catch
        { }
      }
      else if (Property.OnPropertyValueChanging(value))
      {
        Property.Value = value;
      }
    }

    public override Type PropertyType
    {
      get 
      {
        // Must match GetValue: both switch numeric types to strings.
        if (Helper.IsNumericType(Property.DataType) == true)
        {
          return typeof(String);
        }
        return Property.DataType;
      }
    }

    #endregion Overrides
  }
}
