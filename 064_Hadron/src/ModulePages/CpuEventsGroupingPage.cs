using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Hadron.ModulePages
{
   /// <summary>
   /// Implements the IEditorPage interface for the control.
   /// </summary>
   [PELTELOR.ElreVia.Core.Components.TypeGuid("{3d22e649-19c3-4ceb-870f-c4f0242204f4}")]
   public class CpuEventsGroupingPage : ICodeBaseEditorPage
   {
      private CpuEventsGroupingControl _control;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="deviceEditorFrame">DeviceEditorFrame</param>
      public CpuEventsGroupingPage(IDeviceEditorFrame deviceEditorFrame)
      {
         // The control is created with the page and owned by it; Dispose releases it.
         _control = new CpuEventsGroupingControl(deviceEditorFrame);
      }

      /// <summary>
      /// Control
      /// </summary>	
      public System.Windows.Forms.Control Control
      {
         get { return _control; }
      }

      /// <summary>
      /// Icon to show in tabbed page area
      /// </summary>
      /// <returns>return null to indicate that no icon is used on this page.</returns>
      public Icon Icon
      {
         get
         {
            return null; // no icon is used on this page
         }
      }

      /// <summary>
      /// Name to show in tabbed page area
      /// </summary>
      public string PageName
      {
         get { return Strings.CpuEventsGrouping_PageName; }
      }

      /// <summary>
      /// Identifier of the page
      /// </summary>
      public string PageIdentifier
      {
         // Fixed identifier, independent of the localized PageName.
         get { return "CpuEventsGrouping"; }
      }

      /// <summary>
      /// Gets the list of <see cref="Control"/> that are excluded when editor online mode changes.
      /// </summary>
      public IList<Control> OnlineModeExcludeList
      {
         get
         {
            return _control.OnlineModeExcludeList;
         }
      }

      /// <summary>
      /// Update the online mode for the controls.
      /// </summary>
      public bool IsOnline { set { _control.UpdateOnlineMode(value); } }

      /// <summary>
      /// ***Not used***
      /// Indicates if Editor Page should be shown in editor mode selector.
      /// </summary>
      [Obsolete("This property is not more used by IEditorPageAppearance3 and it always returns FALSE.")]
      public bool HasOnlineMode { get { return false; } }

      /// <summary>
      /// Reload the page
      /// </summary>
      public void Reload()
      {
         _control.Reload();
      }

      /// <summary>
      /// Save the changes
      /// </summary>
      public void Save()
      {
         _control.Save();
      }

      /// <summary>
      /// Determines whether a standard editor command can be executed.
      /// </summary>
      /// <param name="commandGuid">Guid of standard command.</param>
      /// <returns><c>True</c> if command can be executed.</returns>
      public bool CanExecuteStandardCommand(Guid commandGuid)
      {
         // Standard editor commands are handled only by the grid.
         return _control.CanExecuteStandardCommand(commandGuid);
      }

      /// <summary>
      /// Executes a standard editor command.
      /// </summary>
      /// <param name="commandGuid">Guid of standard command.</param>
      public void ExecuteStandardCommand(Guid commandGuid)
      {
         _control.ExecuteStandardCommand(commandGuid);
      }

      /// <summary>
      /// Marks a substring.
      /// </summary>
      /// <param name="nPosition">Start position of substring.</param>
      /// <param name="nLength">Length of substring.</param>
      /// <param name="tag">Arbitrary user defined object.</param>
      public void Mark(long nPosition, int nLength, object tag)
      { }

      /// <summary>
      /// Selects a substring.
      /// </summary>
      /// <param name="nPosition">Start position of substring.</param>
      /// <param name="nLength">Length of substring.</param>
      public void Select(long nPosition, int nLength)
      {
         // The control forwards this to both the parameter loader and the grid.
         _control.SelectPosition(nPosition, nLength);
      }

      /// <summary>
      /// Unmarks all substrings.
      /// </summary>
      /// <param name="tag"></param>
      public void UnmarkAll(object tag)
      { }

      /// <summary>
      /// Determines current selection.
      /// </summary>
      /// <param name="lPosition">Start position of selection.</param>
      /// <param name="sOffset">The active end of the selection relative to the start position in UTF16 codepoints.</param>
      /// <param name="nLength">Length of selection.</param>
      public void GetSelection(out long lPosition, out short sOffset, out int nLength)
      {
         // Always reports no selection: position -1 and zero length.
         lPosition = -1;
         sOffset = 0;
         nLength = 0;
      }

      /// <summary>
      /// Determines whether a substring can be selected.
      /// </summary>
      /// <param name="position">Start position of substring.</param>
      /// <param name="length">Length of substring.</param>
      /// <returns><c>True</c> if control contains a substring starting at <paramref name="position"/> with <paramref name="length"/> chars.</returns>
      public bool CanSelect(long position, int length)
      {
         // Length is only used by the grid; the loader checks the position alone.
         return _control.CanSelectPosition(position, length);
      }

      /// <summary>
      /// Dispose the page.
      /// </summary>
      public void Dispose()
      {
         Dispose(true);
         // Standard dispose pattern, so a finalizer added in a derived class is not run after
         // explicit disposal.
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Dispose the control.
      /// </summary>
      /// <param name="disposing">Flag indicating if called from Dispose.</param>
      protected virtual void Dispose(bool disposing)
      {
         // Nulling the field makes a second Dispose a no-op. After disposal, members that forward
         // to the control throw NullReferenceException.
         if (disposing && _control != null)
         {
            _control.Dispose();
            _control = null;
         }
      }
   }
}
