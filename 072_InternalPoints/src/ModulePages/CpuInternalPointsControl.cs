/*
 * Shows the internal points of the edited CPU in a DeviceDataGrid. The grid is filled through a
 * CpuInternalPointsBinding adapter, with the editor object's GUID as parent. Edit, selection and
 * standard-command calls go straight to the grid. An online-controls manager switches the grid for
 * online mode, and a user-status manager restores the grid's user status after each reload.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.Grid;
using CodeBaseUI.OnlineMode;
using DeviceBinding;
using InternalPoints.Bindings;

namespace InternalPoints.ModulePages
{
  /// <summary>
  /// Grid of the internal points of the CPU being edited.
  /// </summary>
  public class CpuInternalPointsControl : UserControl
  {
    private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();
    private readonly ControlUserStatusManager _controlUserStatusMgr;
    private readonly DeviceDataGrid deviceDataGrid = new DeviceDataGrid { Dock = DockStyle.Fill, AllowUserToResizeRows = false };

    public CpuInternalPointsControl(IDeviceEditorFrame deviceEditorFrame)
    {
      this.Name = "CpuInternalPointsControl";
      this.Controls.Add(this.deviceDataGrid);

      IDeviceAdapter deviceAdapter = AP.Deps.DeviceAdapterFactory.Create(typeof(CpuInternalPointsBinding));
      Guid parentObjectGuid = deviceEditorFrame.Editor.ObjectGuid;
      this.deviceDataGrid.Setup(deviceAdapter, deviceEditorFrame.Editor.ProjectHandle, parentObjectGuid, false, true, true);

      this._onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(this.deviceDataGrid));
      // Status is kept per parent object GUID and this control's full type name, so each edited
      // object has its own entry.
      this._controlUserStatusMgr = new ControlUserStatusManager(parentObjectGuid, this.GetType().FullName);
      this._controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(this.deviceDataGrid));
    }

    /// <summary>
    /// The controls that the online manager reports, passed to the page unchanged.
    /// </summary>
    public IList<Control> OnlineModeExcludeList => this._onlineControlsMgr.Controls;

    public void UpdateOnlineMode(bool isOnline) => this._onlineControlsMgr.UpdateOnlineMode(isOnline);

    public void Reload()
    {
      this.deviceDataGrid.Reload();
      // Runs after the grid reload, so the restored status applies to the rows just loaded.
      this._controlUserStatusMgr.RestoreAll();
    }

    public void Save() => this.deviceDataGrid.Save();

    public bool CanSelectPosition(long position, int length) => this.deviceDataGrid.CanSelectPosition(position, length);

    public void SelectPosition(long position, int length) => this.deviceDataGrid.SelectPosition(position, length);

    public bool CanExecuteStandardCommand(Guid commandGuid) => this.deviceDataGrid.CanExecuteStandardCommand(commandGuid);

    public void ExecuteStandardCommand(Guid commandGuid) => this.deviceDataGrid.ExecuteStandardCommand(commandGuid);
  }
}
