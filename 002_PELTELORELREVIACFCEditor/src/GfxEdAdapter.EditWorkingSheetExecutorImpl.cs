/*
 * Applies working-sheet settings from a three-entry object array: a bool for automatic canvas
 * sizing, a Size in grid units and a Point offset. Auto sizing and canvas size are set on the
 * control directly, while the offset moves every item through one undoable action.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	partial class GfxEdAdapter
	{
		private class EditWorkingSheetExecutorImpl : ICommandExecutor<object[]>
		{
			private GfxEdAdapter _adapter;

			internal EditWorkingSheetExecutorImpl(GfxEdAdapter adapter)
			{
				if (adapter == null)
					throw new ArgumentNullException("adapter");

				this._adapter = adapter;
			}

			#region ICommandExecutor<object[]> Members

			public bool Can(object[] data) { return this._adapter.Host.ImplementationObject is ICFCImplementationObject2; }

			public bool Is(object[] data) { return false; }

			public bool OfflineOnly { get { return true; } }

			public void Do(object[] data, Action<IUndoableAction> action)
			{
				// Each cast throws if its entry has a different type.
				bool autoSizeChecked = (bool)data[0];
				Size newCanvasSize = (Size)data[1];
				Point newPosition = (Point)data[2];

				_adapter.Control.AutoUpdateCanvasSize = autoSizeChecked;
				if (!autoSizeChecked)
				{
					// The explicit size is converted from grid units to pixels and is ignored
					// while auto sizing is on.
					_adapter.Control.CanvasSize = _adapter.GridToPixel(newCanvasSize);
				}
				if (newPosition != Point.Empty)
				{
					// Everything is selected so the move covers all items; the selection is
					// cleared afterwards rather than restored.
					this._adapter.SelectAll();
					action.Invoke(new MoveAction(this._adapter.Host, this._adapter.SelectedItems, newPosition));
					this._adapter.DeselectAll();
				}
			}

			#endregion
		}
	}
}
