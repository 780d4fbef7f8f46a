/*
 * Supplies a property grid with a fixed list of strings as the choices for a drop-down. Whether
 * other typed text is accepted follows FreeEdit.
 */
using System;
using System.ComponentModel;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
  public class ComboBoxConverter : StringConverter
  {
    private readonly string[] _astValues;

    public ComboBoxConverter(String[] astValues)
    {
      _astValues = astValues;
    }

    public Boolean FreeEdit { get; set; }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      // With FreeEdit false the grid accepts only the listed values.
      return FreeEdit == false;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      return new StandardValuesCollection(_astValues);
    }
  }
}
