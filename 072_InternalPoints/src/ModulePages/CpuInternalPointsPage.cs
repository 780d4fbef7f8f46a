/*
 * Editor page that owns a CpuInternalPointsControl created from the editor frame. It forwards
 * online mode, reload, save, selection and standard commands to that control. Marking does nothing
 * and no selection is reported. Disposing the page disposes the control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;

namespace InternalPoints.ModulePages
{
  /// <summary>
  /// Page of the CPU editor that lists the internal points: one row for each value variable and
  /// its quality.
  /// </summary>
  public class CpuInternalPointsPage : ICodeBaseEditorPage, IDisposable
  {
    private CpuInternalPointsControl _control;

    public CpuInternalPointsPage(IDeviceEditorFrame deviceEditorFrame)
    {
      _control = new CpuInternalPointsControl(deviceEditorFrame);
    }

    public Control Control
    {
      get { return _control; }
    }

    public Icon Icon
    {
      get { return null; }
    }

    public string PageName
    {
      get { return Strings.Cpu_InternalPoints; }
    }

    public string PageIdentifier
    {
      get { return "InternalPoints"; }
    }

    public IList<Control> OnlineModeExcludeList
    {
      get { return _control.OnlineModeExcludeList; }
    }

    public bool IsOnline
    {
      // Passed to the control's online manager, whose controls list is also what
      // OnlineModeExcludeList returns.
      set { _control.UpdateOnlineMode(value); }
    }

    public void Reload()
    {
      _control.Reload();
    }

    public void Save()
    {
      _control.Save();
    }

    public bool CanExecuteStandardCommand(Guid commandGuid)
    {
      return _control.CanExecuteStandardCommand(commandGuid);
    }

    public void ExecuteStandardCommand(Guid commandGuid)
    {
      _control.ExecuteStandardCommand(commandGuid);
    }

    public void Mark(long nPosition, int nLength, object tag)
    {
    }

    public void Select(long nPosition, int nLength)
    {
      // Uses the same target as CanSelect, so a position CanSelect accepts can then be selected.
      _control.SelectPosition(nPosition, nLength);
    }

    public void UnmarkAll(object tag)
    {
    }

    public void GetSelection(out long lPosition, out short sOffset, out int nLength)
    {
      // Selection is not tracked here, so all three outputs are always zero.
      lPosition = 0;
      sOffset = 0;
      nLength = 0;
    }

    public bool CanSelect(long position, int length)
    {
      return _control.CanSelectPosition(position, length);
    }

    public void Dispose()
    {
      if (_control != null)
      {
        _control.Dispose();
        // Nulling the field makes repeated Dispose calls harmless. The page must not be used after
        // Dispose.
        _control = null;
      }
    }
  }
}
