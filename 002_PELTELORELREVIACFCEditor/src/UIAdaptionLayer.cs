/*
 * Routes editor operations to two views: a graphics-editor adapter and an optional page-selection
 * adapter. Operations that change state or react to model events are sent to the page-selection
 * adapter first, when one is set, and then to the graphics adapter. Operations that read the
 * selection or act on it, such as clipboard, delete and move, go only to the page-selection
 * adapter when it exists and reports IsFocused, and otherwise to the graphics adapter. Commands
 * tied to the diagram always go to the graphics adapter. Initalize must run first, because nearly
 * every member dereferences GfxEdAdapter without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Holds no editor state of its own beyond the two adapter references and the disposal flag;
	/// every result comes from one of the adapters.
	/// </summary>
	class UIAdaptionLayer : IDisposable
	{
		/// <summary>
		/// Set once Dispose(true) has run, so later Dispose calls do nothing and the adapters are
		/// not disposed twice.
		/// </summary>
		private bool disposedValue;

		#region Properties

		/// <summary>
		/// Assigned only through Initalize; until then it is null and most members here would
		/// throw.
		/// </summary>
		internal GfxEdAdapter GfxEdAdapter { get; private set; }
		/// <summary>
		/// Can be set from outside at any time; null means there is no page-selection view, and
		/// every member checks for that before using it.
		/// </summary>
		internal PageSelectionAdapter PageSelectionAdapter { get; set; }

		#endregion

		#region Initialization

		/// <summary>
		/// Stores the reference as given, with no null check; calling it again replaces the
		/// reference without disposing the earlier adapter.
		/// </summary>
		internal void Initalize(GfxEdAdapter gfxEdAdapter)
		{
			this.GfxEdAdapter = gfxEdAdapter;
		}

		#endregion

		#region general                                                  

		/// <summary>
		/// Reloads the page-selection view before the graphics view, the same page-then-graphics
		/// order used by the other broadcast methods.
		/// </summary>
		internal void Reload()
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.Reload();
			GfxEdAdapter.Reload();
		}

		/// <summary>
		/// Leaves the graphics view untouched, unlike Reload.
		/// </summary>
		internal void ReloadPageSelectionAdapter()
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.Reload();
		}

		/// <summary>
		/// Passes the same commit flag to both adapters; the page-selection adapter saves first.
		/// </summary>
		internal void Save(bool commit)
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.Save(commit);
			GfxEdAdapter.Save(commit);
		}

		internal void HandleCurrentImplementationObjectReplaced(PELTELOR.ElreVia.CFCObject.ICFCImplementationObject implObj, bool changed)
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.HandleCurrentImplementationObjectReplaced(implObj, changed);
			GfxEdAdapter.HandleCurrentImplementationObjectReplaced(implObj, changed);
		}

		internal void HandleItemAdded(PELTELOR.ElreVia.CFCObject.CFCItemEventArgs e)
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.HandleItemAdded(e);
			GfxEdAdapter.HandleItemAdded(e);
		}

		internal void HandleItemChanged(PELTELOR.ElreVia.CFCObject.CFCItemChangedEventArgs e)
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.HandleItemChanged(e);
			GfxEdAdapter.HandleItemChanged(e);
		}

		internal void HandleItemRemoved(PELTELOR.ElreVia.CFCObject.CFCItemEventArgs e)
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.HandleItemRemoved(e);
			GfxEdAdapter.HandleItemRemoved(e);
		}

		internal void HandleCurrentStatementChanged(Int64 currentPositionId)
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.HandleCurrentStatementChanged(currentPositionId);
			GfxEdAdapter.HandleCurrentStatementChanged(currentPositionId);
		}

		/// <summary>
		/// Uses a null-conditional call on GfxEdAdapter, so a timer tick that arrives before
		/// Initalize does not throw here.
		/// </summary>
		internal void HandleTimer()
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.HandleTimer();
			GfxEdAdapter?.HandleTimer();
		}

		#endregion

		#region selection

		/// <summary>
		/// Reads from only one view. The page-selection adapter answers when it is present and
		/// focused; otherwise the graphics adapter answers.
		/// </summary>
		internal void GetSelection(out Int64 position, out Int32 length)
		{
			if (PageSelectionAdapter != null && PageSelectionAdapter.IsFocused)
				PageSelectionAdapter.GetSelection(out position, out length);
			else
				GfxEdAdapter.GetSelection(out position, out length);
		}

		/// <summary>
		/// Writes the selection to both views so they stay in step, whereas reading it consults
		/// only the focused one.
		/// </summary>
		internal void Select(Int64 position, Int32 length)
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.Select(position, length);
			GfxEdAdapter.Select(position, length);
		}

		internal IEnumerable<SourceRange> GetSelection()
		{
			if (PageSelectionAdapter != null && PageSelectionAdapter.IsFocused)
				return PageSelectionAdapter.GetSelection();
			return GfxEdAdapter.GetSelection();
		}

		internal void Select(IEnumerable<SourceRange> selection)
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.Select(selection);
			GfxEdAdapter.Select(selection);
		}

		internal void Select(long[] itemIds, bool ensureVisible)
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.Select(itemIds, ensureVisible);
			GfxEdAdapter.Select(itemIds, ensureVisible);
		}

		/// <summary>
		/// Applies only to the view that would answer GetSelection, so the other view keeps its
		/// current selection.
		/// </summary>
		internal void SelectAll()
		{
			if (PageSelectionAdapter != null && PageSelectionAdapter.IsFocused)
				PageSelectionAdapter.SelectAll();
			else
				GfxEdAdapter.SelectAll();
		}

		/// <summary>
		/// Graphics-only; the page-selection view is not involved even when it has focus.
		/// </summary>
		internal void SelectEverythingBelow()
		{
			GfxEdAdapter.SelectEverythingBelow();
		}

		internal void DeselectAll()
		{
			GfxEdAdapter.DeselectAll();
		}

		#endregion

		#region document settings

		/// <summary>
		/// Plain pass-through to the graphics adapter; the page-selection view has no working-sheet
		/// settings here.
		/// </summary>
		internal void GetCurrentWorkingSheetSettings(out Boolean bAutoUpdate, out Size size, out System.Drawing.Rectangle boundingRectangle)
		{
			GfxEdAdapter.GetCurrentWorkingSheetSettings(out bAutoUpdate, out size, out boundingRectangle);
		}

		#endregion

		#region page size

		internal void GetCurrentPageSize(out Size pageSize, out int marginWidth)
		{
			GfxEdAdapter.GetCurrentPageSize(out pageSize, out marginWidth);
		}

		#endregion

		#region order of execution
		
		/// <summary>
		/// Returns whatever value the graphics adapter produces, unchanged.
		/// </summary>
		internal Int32 SelectExecutionOrder()
		{
			return GfxEdAdapter.SelectExecutionOrder();
		}

		#endregion

		#region update

		/// <summary>
		/// The page-selection adapter's BeginUpdate takes no argument, so structuralChanges reaches
		/// only the graphics adapter. Calls are expected to be paired with EndUpdate using the same
		/// flag.
		/// </summary>
		internal void BeginUpdate(bool structuralChanges)
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.BeginUpdate();
			GfxEdAdapter.BeginUpdate(structuralChanges);
		}

		/// <summary>
		/// Closes the update bracket in the same page-then-graphics order that BeginUpdate used.
		/// </summary>
		internal void EndUpdate(bool structuralChanges)
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.EndUpdate();
			GfxEdAdapter.EndUpdate(structuralChanges);
		}

		internal void AdaptGlobalDisplayMode()
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.AdaptGlobalDisplayMode();
			GfxEdAdapter.AdaptGlobalDisplayMode();
		}

		internal void AdaptOnlineMode()
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.AdaptOnlineMode();
			GfxEdAdapter.AdaptOnlineMode();
		}

		#endregion

		#region commad executors

		/// <summary>
		/// The focus test runs on every read. An executor that a caller keeps therefore still
		/// targets the view that had focus when it was fetched.
		/// </summary>
		internal ICommandExecutor CutExecutor
		{
			get
			{
				if (PageSelectionAdapter != null && PageSelectionAdapter.IsFocused)
					return PageSelectionAdapter.CutExecutor;
				return GfxEdAdapter.CutExecutor;
			}
		}

		internal ICommandExecutor CopyExecutor
		{
			get
			{
				if (PageSelectionAdapter != null && PageSelectionAdapter.IsFocused)
					return PageSelectionAdapter.CopyExecutor;
				return GfxEdAdapter.CopyExecutor;
			}
		}

		internal ICommandExecutor PasteExecutor
		{
			get
			{
				if (PageSelectionAdapter != null && PageSelectionAdapter.IsFocused)
					return PageSelectionAdapter.PasteExecutor;
				return GfxEdAdapter.PasteExecutor;
			}
		}

		internal ICommandExecutor DeleteExecutor
		{
			get 
			{
				if (PageSelectionAdapter != null && PageSelectionAdapter.IsFocused)
					return PageSelectionAdapter.DeleteExecutor;
				return GfxEdAdapter.DeleteExecutor; 
			}
		}

		/// <summary>
		/// This and the other single-line executors below always come from the graphics adapter,
		/// whichever view has focus.
		/// </summary>
		internal ICommandExecutor NegateExeutor
		{
			get { return GfxEdAdapter.NegateExecutor; }
		}

		internal ICommandExecutor ConnectSelectedPinsExecutor
		{
			get { return GfxEdAdapter.ConnectSelectedPinsExecutor; }
		}

		internal ICommandExecutor EnEnoExecutor
		{
			get { return GfxEdAdapter.EnEnoExecutor; }
		}

		internal ICommandExecutor<CFCObject.SetResetRef> SetResetRefExecutor
		{
			get { return GfxEdAdapter.SetResetRefExecutor; }
		}

		/// <summary>
		/// Move, front and back ordering follow focus like the clipboard executors, so they act on
		/// page order when the page-selection view is focused.
		/// </summary>
		internal ICommandExecutor MoveUpExecutor
		{
			get
			{
				if (PageSelectionAdapter != null && PageSelectionAdapter.IsFocused)
					return PageSelectionAdapter.MoveUpExecutor;
				return GfxEdAdapter.MoveUpExecutor;
			}
		}

		internal ICommandExecutor MoveDownExecutor
		{
			get
			{
				if (PageSelectionAdapter != null && PageSelectionAdapter.IsFocused)
					return PageSelectionAdapter.MoveDownExecutor;
				return GfxEdAdapter.MoveDownExecutor;
			}
		}

		internal ICommandExecutor SendToFrontExecutor
		{
			get
			{
				if (PageSelectionAdapter != null && PageSelectionAdapter.IsFocused)
					return PageSelectionAdapter.SendToFrontExecutor;
				return GfxEdAdapter.SendToFrontExecutor;
			}
		}

		internal ICommandExecutor SendToBackExecutor
		{
			get
			{
				if (PageSelectionAdapter != null && PageSelectionAdapter.IsFocused)
					return PageSelectionAdapter.SendToBackExecutor;
				return GfxEdAdapter.SendToBackExecutor;
			}
		}

		internal ICommandExecutor OrderByDataFlowExecutor
		{
			get { return GfxEdAdapter.OrderByDataFlowExecutor; }
		}

		internal ICommandExecutor OrderByTopologyExecutor
		{
			get	{ return GfxEdAdapter.OrderByTopologyExecutor; }
		}

		internal ICommandExecutor<object[]> EditWorkingSheetExecutor
		{
			get { return GfxEdAdapter.EditWorkingSheetExecutor; }
		}
		
		internal ICommandExecutor<int[]> EditPageSizeExecutor
		{
			get { return GfxEdAdapter.EditPageSizeExecutor; }
		}

		internal ICommandExecutor<int> SetExecutionOrderExecutor
		{
			get { return GfxEdAdapter.SetExecutionOrderExecutor; }
		}

		internal ICommandExecutor<Int64> EditParametersExecutor
		{
			get { return GfxEdAdapter.EditParametersExecutor; }
		}

		internal ICommandExecutor ResetPinsExecutor
		{
			get { return GfxEdAdapter.ResetPinsExecutor; }
		}

		internal ICommandExecutor RemoveUnusedPinsExecutor
		{
			get { return GfxEdAdapter.RemoveUnusedPinsExecutor; }
		}

		internal ICommandExecutor ConnectionMarkExecutor
		{
			get { return GfxEdAdapter.ConnectionMarkExecutor; }
		}

		internal ICommandExecutor SelectConnectedPinsExecutor
		{
			get { return GfxEdAdapter.SelectConnectedPinsExecutor; }
		}

		internal ICommandExecutor AddInputPinToComplexElementExecutor
		{
			get { return GfxEdAdapter.AddInputPinToComplexElementExecutor; }
		}

		internal ICommandExecutor AddOutputPinToComplexElementExecutor
		{
			get { return GfxEdAdapter.AddOutputPinToComplexElementExecutor; }
		}

		internal ICommandExecutor IncurPreparedParametersExecutor
		{
			get { return GfxEdAdapter.IncurPreparedParametersExecutor; }
		}

		internal ICommandExecutor ClearPreparedParametersExecutor
		{
			get { return GfxEdAdapter.ClearPreparedParametersExecutor; }
		}

		internal ICommandExecutor PrepareBoxForForceExecutor
		{
			get { return GfxEdAdapter.PrepareBoxForForceExecutor; }
		}

		internal ICommandExecutor UseDefinedStructureValueExecutor
		{
			get { return GfxEdAdapter.UseDefinedStructureValueExecutor; }
		}

		internal ICommandExecutor SetStartFeedbackExecutor
		{
			get { return GfxEdAdapter.SetStartFeedbackExecutor; }
		}

		internal ICommandExecutor HideNamespacesExecutor
		{
			get { return GfxEdAdapter.HideNamespacesExecutor; }
		}

		#endregion

		#region input assistant

		/// <summary>
		/// Categories and completion are routed by separate focus checks. If focus moves between
		/// the two calls, the completed text goes to a different view than the one that supplied
		/// the categories.
		/// </summary>
		internal IInputAssistantCategory[] GetInputAssistantCategories()
		{
			if (PageSelectionAdapter != null && PageSelectionAdapter.IsFocused)
				return PageSelectionAdapter.GetInputAssistantCategories();
			return GfxEdAdapter.GetInputAssistantCategories();
		}

		internal void InputAssistantCompleted(string text)
		{
			if (PageSelectionAdapter != null && PageSelectionAdapter.IsFocused)
				PageSelectionAdapter.InputAssistantCompleted(text);
			else
				GfxEdAdapter.InputAssistantCompleted(text);
		}

		/// <summary>
		/// Reports the enabled state of the same view that would receive the input-assistant calls.
		/// </summary>
		internal bool IsInputAssistantEnabled
		{
			get 
			{
				if (PageSelectionAdapter != null && PageSelectionAdapter.IsFocused)
					return PageSelectionAdapter.IsInputAssistantEnabled;
				return GfxEdAdapter.IsInputAssistantEnabled; 
			}
		}

		#endregion

		#region visibility

		/// <summary>
		/// Both views get the same flag, so neither one stays visible on its own.
		/// </summary>
		internal void SetVisible(bool visible)
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.SetVisible(visible);
			GfxEdAdapter.SetVisible(visible);
		}

		internal void EnableVisibilityChangedNotification()
		{
			if (PageSelectionAdapter != null)
				PageSelectionAdapter.EnableVisibilityChangedNotification();
			GfxEdAdapter.EnableVisibilityChangedNotification();
		}

		#endregion

		#region page selection

		/// <summary>
		/// Returns null when there is no page-selection adapter. The setter stores the ids, clears
		/// the page-selection adapter, and then reloads the graphics view, which happens even when
		/// no page-selection adapter exists.
		/// </summary>
		internal long[] SelectedPageIds
		{
			get
			{
				return PageSelectionAdapter == null ? null : PageSelectionAdapter.SelectedPageIds;
			}
			set
			{
				if (PageSelectionAdapter != null)
				{
					PageSelectionAdapter.SelectedPageIds = value;
					PageSelectionAdapter.Clear();
				}
				GfxEdAdapter.Reload();
			}
		}

		/// <summary>
		/// Unlike SelectedPageIds, this setter does not call Clear on the page-selection adapter;
		/// it still reloads the graphics view unconditionally.
		/// </summary>
		internal int[] SelectedPageIndices
		{
			get
			{
				return PageSelectionAdapter == null ? null : PageSelectionAdapter.SelectedPageIndices;
			}
			set
			{
				if (PageSelectionAdapter != null)
					PageSelectionAdapter.SelectedPageIndices = value;
				GfxEdAdapter.Reload();
			}
		}

		/// <summary>
		/// Resolves the position in whichever view currently has focus, because the same position
		/// number is looked up by that view's own adapter.
		/// </summary>
		internal string GetInstancePath(long nPosition)
		{
			if (PageSelectionAdapter != null && PageSelectionAdapter.IsFocused)
				return PageSelectionAdapter.GetInstancePath(nPosition);
			return GfxEdAdapter.GetInstancePath(nPosition);
		}

		/// <summary>
		/// Uses the same focus routing as GetInstancePath, so both lookups for a position consult
		/// the same view.
		/// </summary>
		internal string GetPreselectedType(long nPosition)
		{
			if (PageSelectionAdapter != null && PageSelectionAdapter.IsFocused)
				return PageSelectionAdapter.GetPreselectedType(nPosition);
			return GfxEdAdapter.GetPreselectedType(nPosition);
		}

		#endregion

		#region IDisposable Support

		/// <summary>
		/// With disposing true, the adapters are disposed page-selection first, then graphics.
		/// GfxEdAdapter must already have been set by Initalize. With disposing false, only the
		/// flag is set.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					if (PageSelectionAdapter != null)
						PageSelectionAdapter.Dispose();
					GfxEdAdapter.Dispose();
				}
				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Tells the runtime not to run finalization for this object, since disposal has
			// already been done.
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
