using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.Loader;
using CodeBaseUI.OnlineMode;
using DeviceBinding;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using Hadron.Bindings;

namespace Hadron.ModulePages
{
   /// <summary>
   /// ModulePage for CpuEventsGrouping
   /// </summary>
   public partial class CpuEventsGroupingControl : UserControl, IHasAssociatedOnlineHelpTopic
   {
      private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();
      private readonly ControlUserStatusManager _controlUserStatusMgr;

      private FormParameterLoader _loader;

      /// <summary>
      /// Initializes a new instance of the <see cref="CpuEventsGroupingControl"/> class.
      /// </summary>
      /// <param name="deviceEditorFrame">Interface to DeviceEditorFrame.</param>
      public CpuEventsGroupingControl(IDeviceEditorFrame deviceEditorFrame)
      {
         InitializeComponent();

         // Create deviceAdaptors that bind the CpuEventsGrouping interfaces
         var cpuEventsGroupingAlarms = AP.Deps.DeviceAdapterFactory.Create();
         // Two adapters: one feeds the alarm delay field through the loader, the other feeds the
         // grouping grid.
         cpuEventsGroupingAlarms.AddDeviceBindType(typeof(CpuEventsGroupingAlarmBinding));

         var cpuEventsGroupingEntries = AP.Deps.DeviceAdapterFactory.Create();
         cpuEventsGroupingEntries.AddDeviceBindType(typeof(CpuEventsGroupingBinding));

         var projectHandle = deviceEditorFrame.Editor.ProjectHandle;
         var nodeGuid = deviceEditorFrame.Editor.ObjectGuid;

         deviceDataGrid.Setup(cpuEventsGroupingEntries, projectHandle, nodeGuid, false, true, true);

         _loader = new FormParameterLoader(cpuEventsGroupingAlarms, deviceEditorFrame.Editor, errorProvider);
         _loader.LoadControl("AlarmExcessiveDelay", alarmExcessiveDelayTextBox, alarmExcessiveDelayLabel);

         // Only the grid is registered, so OnlineModeExcludeList and online switching cover just
         // the grid's handler.
         _onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(deviceDataGrid));

         // User status is keyed by the edited node and this control's full type name.
         _controlUserStatusMgr = new ControlUserStatusManager(nodeGuid, GetType().FullName);
         _controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(deviceDataGrid));
      }

      /// <summary>
      /// Gets the list of <see cref="Control"/> that are excluded when editor online mode changes.
      /// </summary>
      public IList<Control> OnlineModeExcludeList
      {
         get
         {
            return _onlineControlsMgr.Controls;
         }
      }

      /// <summary>
      /// Update the online mode for the controls.
      /// </summary>
      /// <param name="isOnline">Flag indicating if editor is online.</param>
      public void UpdateOnlineMode(bool isOnline)
      {
         _onlineControlsMgr.UpdateOnlineMode(isOnline);
      }

      /// <summary>
      /// Delivers the online-help keyword for this page.
      /// </summary>
      /// <returns>null</returns>
      public string GetOnlineHelpKeyword()
      {
         // No keyword; help is located only through GetOnlineHelpUrl.
         return null;
      }

      /// <summary>
      /// Delivers the online-help URL for this page.
      /// </summary>
      /// <returns>Resource locator into htm file.</returns>
      [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
      public string GetOnlineHelpUrl()
      {
         var helpfile = "Veltebex.Hadron.chm";
         // Yields "Veltebex.Hadron.chm::/Events_Grouping.htm", a topic path inside the help file.
         // InvariantCulture keeps it independent of the UI culture.
         return string.Format(CultureInfo.InvariantCulture, "{0}::/Events_Grouping.htm", helpfile);
      }

      /// <summary>
      /// Reload the page
      /// </summary>
      public void Reload()
      {
         _loader.Reload();
         deviceDataGrid.Reload();
         // Runs after both reloads, so the status is restored onto the freshly loaded grid.
         _controlUserStatusMgr.RestoreAll();
      }

      /// <summary>
      /// Save the changes
      /// </summary>
      public void Save()
      {
         _loader.Save();
         deviceDataGrid.Save();
      }

      /// <summary>
      /// Determines whether a substring can be selected.
      /// </summary>
      /// <param name="position">Start position of substring.</param>
      /// <param name="length">Length of substring.</param>
      /// <returns><c>True</c> if control contains a substring starting at <paramref name="position"/> with <paramref name="length"/> chars.</returns>
      public bool CanSelectPosition(long position, int length)
      {
         // Either the loader or the grid may claim the position; the loader is asked first.
         return _loader.CanSelect(position) || deviceDataGrid.CanSelectPosition(position, length);
      }

      /// <summary>
      /// Selects a substring.
      /// </summary>
      /// <param name="position">Start position of substring.</param>
      /// <param name="length">Length of substring.</param>
      public void SelectPosition(long position, int length)
      {
         // Both are asked to select without checking which one owns the position.
         _loader.Select(position);
         deviceDataGrid.SelectPosition(position, length);
      }

      /// <summary>
      /// Determines whether a standard editor command can be executed.
      /// </summary>
      /// <param name="commandGuid">Guid of standard command.</param>
      /// <returns><c>True</c> if command can be executed.</returns>
      public bool CanExecuteStandardCommand(Guid commandGuid)
      {
         return deviceDataGrid.CanExecuteStandardCommand(commandGuid);
      }

      /// <summary>
      /// Executes a standard editor command.
      /// </summary>
      /// <param name="commandGuid">Guid of standard command.</param>
      public void ExecuteStandardCommand(Guid commandGuid)
      {
         deviceDataGrid.ExecuteStandardCommand(commandGuid);
      }
   }
}
