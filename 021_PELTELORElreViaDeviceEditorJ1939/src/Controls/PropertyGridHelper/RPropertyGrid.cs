/*
 * Property grid with a grid-wide read-only switch. When a dictionary of CustomProperty objects is
 * selected, it pushes the flag into ForceReadOnly of every entry, both when the flag changes and
 * when the selection changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;



namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
  public class RPropertyGrid : PropertyGrid
  {
    private bool _bReadOnly = false;

    public bool ReadOnly
    {
      get => _bReadOnly;
      set 
      {
        _bReadOnly = value; 
        SetReadOnly(SelectedObject, value);
      }
    }

    protected override void OnSelectedObjectsChanged(EventArgs e)
    {
      // Reapplies the stored flag so a newly selected dictionary matches it.
      SetReadOnly(SelectedObject, _bReadOnly);
      base.OnSelectedObjectsChanged(e);
    }

    private void SetReadOnly(object selectedObject, bool bReadOnly)
    {
      if (selectedObject is Dictionary<uint, CustomProperty> customProperties)
      {
        foreach (CustomProperty prop in customProperties.Values)
        {
          prop.ForceReadOnly = bReadOnly;
        }
      }
    }
  }
}
