/*
 * Abstract base for one editable entry of a property grid: it holds key, name, category, read-only
 * flags and the value, and raises PropertyValueChanged after every write through Value.
 * Descriptors call OnPropertyValueChanging first and write Value only when no handler cancelled.
 * Subclasses supply the converter and editor and may override Value to filter writes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
  public delegate void PropertyValueChangedHandler(object Sender, PropertyValueChangedEventArgs e);

  public delegate void PropertyValueChangingHandler(object sender, PropertyValueChangingEventArgs e);

  public abstract class CustomProperty
  {
    #region Fields

    /// <summary>
    /// Set only by subclass constructors; Key exposes it read-only.
    /// </summary>
    protected uint _uiKey;

    protected Boolean _bReadOnly;

    protected Object _objValue;

    #endregion Fields

    #region Constructor

    protected CustomProperty()
    { }

    #endregion Constructor

    #region Events

    public event PropertyValueChangedHandler PropertyValueChanged;

    protected virtual void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
    {
      if (PropertyValueChanged != null)
        PropertyValueChanged(this, e);
    }

    public event PropertyValueChangingHandler PropertyValueChanging;

    /// <summary>
    /// Raised before an edit in the property grid sets newValue; false when a handler cancels it.
    /// </summary>
    internal bool OnPropertyValueChanging(object newValue)
    {
      PropertyValueChangingEventArgs e = new PropertyValueChangingEventArgs(this, newValue);
      if (PropertyValueChanging != null)
        PropertyValueChanging(this, e);
      return !e.Cancel;
    }

    #endregion Events

    #region Properties

    public uint Key { get { return _uiKey; } }

    public String Name { get; set; } = string.Empty;

    public String Description { get; set; } = string.Empty;

    public String Category { get; set; } = string.Empty;

    public Boolean IsReadOnly
    { 
      // True if either flag is set, so a grid-wide ForceReadOnly locks the entry without
      // overwriting its own _bReadOnly, and clearing ForceReadOnly brings back the entry's own
      // setting.
      get { return _bReadOnly || ForceReadOnly; } 
      set { _bReadOnly = value; } 
    }

    public Boolean ForceReadOnly { get; set; } = false;

    public Boolean IsVisible { get; set; } = true;

    public Type DataType { get; set; }

    public virtual object Value
    {
      get { return _objValue; }
      set
      {
        _objValue = value;
        // The event fires even when the new value equals the old one.
        OnPropertyValueChanged(new PropertyValueChangedEventArgs(this));
      }
    }

    public abstract TypeConverter CustomConverter { get; }

    public abstract Object CustomEditor { get; }

    #endregion Properties
  }
}
