/*
 * Shows the device's custom requests in a device data grid bound to
 * OutstationCustomRequestBinding, with a footer button that generates diagnostic variables. The
 * constructor registers the binding on a fresh adapter and sets up the grid with the editor's
 * project handle and object guid. It reads the ReqDiagnosticVarType custom tag from the device
 * object, shows it in a read-only box, and passes it to a VariableGenerator. It also attaches
 * online-mode and user-status handlers to the grid. Reload, Save, selection and standard commands
 * go straight to the grid. The page class forwards editor calls, including the online flag, to the
 * control.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

using CodeBaseUI.OnlineMode;
using PELTELOR.ElreVia.Core.Views;
using DeviceBinding;
using Dnp3.Client.Bindings;
using CodeBase.Mappings;
using CodeBase;

namespace Dnp3.Client.ModulePages
{
  public partial class OutstationCustomRequestControl : UserControl, IHasAssociatedOnlineHelpTopic
  {
    #region Controls Members
    /// <summary>
    /// Holds the online handler for the grid; its Controls list is what OnlineModeExcludeList
    /// exposes.
    /// </summary>
    private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();
    private readonly CodeBaseUI.ControlUserStatus.ControlUserStatusManager _controlUserStatusMgr;
    /// <summary>
    /// Kept so the button handler can save, generate and reload through the same editor.
    /// </summary>
    private IDeviceEditorFrame _deviceEditorFrame;
    private VariableGenerator _variableGenerator;
    #endregion

    #region INITIALIZATION

    public OutstationCustomRequestControl(IDeviceEditorFrame deviceEditorFrame)
    {
      InitializeComponent();

      _deviceEditorFrame = deviceEditorFrame;

      // The same binding type is used to set up the grid, to read the custom tag and to drive
      // generation in the click handler, so all three work on the same binding.
      Type bindingType = typeof(OutstationCustomRequestBinding);
      DeviceBinding.IDeviceAdapter adapter = AP.Deps.DeviceAdapterFactory.Create();
      adapter.AddDeviceBindType(bindingType);
      customRequestGrid.Setup(adapter, deviceEditorFrame.Editor.ProjectHandle, deviceEditorFrame.Editor.ObjectGuid);

      //Get diagnostic variable type
      string diagVarType = adapter.GetCustomTag(bindingType, deviceEditorFrame.GetDeviceObject(false), "ReqDiagnosticVarType");
      // The box is read-only, so the type is shown here for information and is changed only
      // through the device data.
      txtDiagVarType.Text = diagVarType;
      // The generator gets the same type string that the box shows. It is read once here, so a tag
      // change is not seen until a new control is constructed.
      _variableGenerator = new VariableGenerator(_deviceEditorFrame.Editor, "ReqDiagnostics", "REQDG", diagVarType);

      _onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(customRequestGrid));

      // The status manager receives the device's object guid and this control's full type name, so
      // pages of different types on the same device pass different keys.
      _controlUserStatusMgr = new CodeBaseUI.ControlUserStatus.ControlUserStatusManager(deviceEditorFrame.Editor.ObjectGuid, GetType().FullName);
      _controlUserStatusMgr.AddHandler(new CodeBaseUI.ControlUserStatus.DeviceDataGridUserStatusHandler(customRequestGrid));
    }
    #endregion

    #region FUNCTIONALITY
    #region Online Mode
    public IList<Control> OnlineModeExcludeList
    {
      get { return _onlineControlsMgr.Controls; }
    }

    public void UpdateOnlineMode(bool isOnline)
    {
      _onlineControlsMgr.UpdateOnlineMode(isOnline);
    }
    #endregion
    #region Online Help
    public string GetOnlineHelpKeyword()
    {
      return null;
    }

    [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
    public string GetOnlineHelpUrl()
    {
      return string.Format(CultureInfo.InvariantCulture, "{0}::/Custom_Requests.htm", "Veltebex.Hadron.Dnp3.Client.chm");
    }
    #endregion

    public void Reload()
    {
      customRequestGrid.Reload();

      // Restoring runs after the grid has reloaded, so saved user status is applied to the
      // refreshed rows.
      _controlUserStatusMgr.RestoreAll();
    }

    public void Save()
    {
      customRequestGrid.Save();
    }

    #region Text Editor Integration
    public bool CanSelectPosition(long position, int length)
    {
      return customRequestGrid.CanSelectPosition(position, length);
    }

    public void SelectPosition(long position, int length)
    {
      customRequestGrid.SelectPosition(position, length);
    }
    #endregion

    #region Standard Commands

    public bool CanExecuteStandardCommand(Guid commandGuid)
    {
      // Whether a command is available is decided entirely by the grid.
      return (customRequestGrid.CanExecuteStandardCommand(commandGuid));
    }

    public void ExecuteStandardCommand(Guid commandGuid)
    {
      customRequestGrid.ExecuteStandardCommand(commandGuid);
    }

    #endregion
    #endregion

    #region Event Handlers
    /// <summary>
    /// Edits are saved through the editor before the generator runs over the DiagnosticVariable
    /// member of OutstationCustomRequestBinding. The editor is reloaded afterwards so its pages
    /// pick up the result.
    /// </summary>
    private void OnGenerateDiagnosticVariablesClick(object sender, EventArgs e)
    {
      //First save device
      _deviceEditorFrame.Editor.Save(true);
      _variableGenerator.GenerateVariables(typeof(OutstationCustomRequestBinding), "DiagnosticVariable");
      //Reload
      _deviceEditorFrame.Editor.Reload();
    }
    #endregion
  }

  /// <summary>Represents the custom request page of the Dnp3 Client device.</summary>
  [TypeGuid("{99401f4c-2886-4ba2-bfea-efd931380543}")]
  public class OutstationCustomRequestPage : CodeBaseUI.DeviceEditor.ICodeBaseEditorPage, IEditorPageAppearance3
  {
    private OutstationCustomRequestControl _control;

    #region INITIALIZATION

    public OutstationCustomRequestPage(IDeviceEditorFrame deviceEditorFrame)
    {
      _control = new OutstationCustomRequestControl(deviceEditorFrame);
    }
    #endregion

    #region OPERATIONS

    #region IEditorPageAppearance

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
      get { return Strings.OutstationCustomRequest_PageName; }
    }

    public string PageIdentifier
    {
      get { return "OutstationCustomRequests"; }
    }
    #endregion
    #region IEditorPageAppearance3
    public IList<Control> OnlineModeExcludeList
    {
      // Passes through the control's list, which comes from its online controls manager.
      get { return _control.OnlineModeExcludeList; }
    }

    /// <summary>
    /// Write-only: setting it switches the control's online mode, and there is no getter.
    /// </summary>
    public bool IsOnline
    {
      set { _control.UpdateOnlineMode(value); }
    }

    /// <summary>
    /// Returns false regardless of the online state set through IsOnline.
    /// </summary>
    [Obsolete("This property is not more used by IEditorPageAppearance3 and it always returns FALSE.")]
    public bool HasOnlineMode
    {
      get { return false; }
    }
    #endregion
    #region IEditorPage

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

    /// <summary>
    /// Forwards position and length to the grid through the control.
    /// </summary>
    public void Select(long nPosition, int nLength)
    {
      _control.SelectPosition(nPosition, nLength);
    }

    public void UnmarkAll(object tag)
    {
    }

    public void GetSelection(out long lPosition, out short sOffset, out int nLength)
    {
      // No selection is reported back: position -1 with zero offset and length.
      lPosition = -1;
      sOffset = 0;
      nLength = 0;
    }
    #endregion

    #region ITextEditorIntegration

    public bool CanSelect(long position, int length)
    {
      bool result = _control.CanSelectPosition(position, length);

      return result;
    }
    #endregion

    #region IDispose

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The null check and reset make a second Dispose call harmless. Afterwards, Control
        // returns null and the forwarding members would throw NullReferenceException.
        if (_control != null)
        {
          _control.Dispose();
          _control = null;
        }
      }
    }
    #endregion

    #endregion
  }
}
