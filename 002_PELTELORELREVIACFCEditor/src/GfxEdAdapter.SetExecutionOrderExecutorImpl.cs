/*
 * Sets the execution order of exactly one selected item to the given value. The undoable action
 * also carries the selected page id, or -1 when zero pages or several pages are selected.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	partial class GfxEdAdapter
	{
		private class SetExecutionOrderExecutorImpl : ICommandExecutor<int>
		{
			private GfxEdAdapter _adapter;

			internal SetExecutionOrderExecutorImpl(GfxEdAdapter adapter)
			{
				if (adapter == null)
					throw new ArgumentNullException("adapter");

				this._adapter = adapter;
			}

			#region ICommandExecutor<int> Members

			/// <summary>
			/// Enabled only for a single selected item whose current execution order is
			/// non-negative.
			/// </summary>
			public bool Can(int data)
			{
				if (this._adapter.SelectedItems.Length != 1)
					return false;

				ICFCItem item = this._adapter.Host.ImplementationObject.Find(this._adapter.SelectedItems[0]);
				Debug.Assert(item != null);

				return this._adapter.Host.ImplementationObject.GetExecutionOrder(item) >= 0;
			}

			public bool Is(int data) { return false; }
			public bool OfflineOnly { get { return true; } }

			public void Do(int data, Action<IUndoableAction> action)
			{
				// Uses the first selected item, so Do relies on Can having confirmed there is
				// exactly one.
				action(new SetExecutionOrderAction(_adapter.Host, _adapter.SelectedItems[0], data, SelectedPageId));
			}

			/// <summary>
			/// Returns the single selected page id, or -1 when no page or more than one page is
			/// selected.
			/// </summary>
			private long SelectedPageId
			{
				get
				{
					if (this._adapter.Host.SelectedPageIds == null || this._adapter.Host.SelectedPageIds.Length != 1)
						return -1L;

					return this._adapter.Host.SelectedPageIds[0];
				}
			}

			#endregion
		}
	}
}
