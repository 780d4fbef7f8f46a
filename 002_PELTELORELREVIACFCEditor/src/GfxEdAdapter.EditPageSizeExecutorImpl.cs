/*
 * Applies a new page size and border to every page, then shifts elements in the VariableInOut page
 * area horizontally so they follow the changed right edge. Do reads the current size before it
 * queues one undoable page-attribute action per page and a single move action for those elements.
 * It then clears stored routing paths and invalidates and revalidates the adapter.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	partial class GfxEdAdapter
	{
		private class EditPageSizeExecutorImpl : ICommandExecutor<int[]>
		{
			private GfxEdAdapter _adapter;

			internal EditPageSizeExecutorImpl(GfxEdAdapter adapter)
			{
				if (adapter == null)
					throw new ArgumentNullException("adapter");

				this._adapter = adapter;
			}

			#region ICommandExecutor<int[]> Members

			/// <summary>
			/// Enabled only while a page selection exists; the change still applies to every page,
			/// not just the selected ones.
			/// </summary>
			public bool Can(int[] data) { return this._adapter.Host.SelectedPageIds != null; }

			public bool Is(int[] data) { return false; }

			public bool OfflineOnly { get { return true; } }

			/// <summary>
			/// data is width, height and border, in that order; an array with fewer than three
			/// entries throws.
			/// </summary>
			public void Do(int[] data, Action<IUndoableAction> action)
			{
				Size oldPageSize;
				int oldPageBorder;
				_adapter.GetCurrentPageSize(out oldPageSize, out oldPageBorder);

				Size newPageSize = new Size(data[0], data[1]);
				int newPageBorder = data[2];

				foreach (ICFCPage page in Common.GetPages(_adapter.Host.ImplementationObject))
				{
					action(new SetPageAttributesAction(_adapter.Host, page.Id, newPageSize, newPageBorder));
				}

				// Move VariableInOut
				Point offset = new Point(oldPageBorder - newPageBorder + newPageSize.Width - oldPageSize.Width, 0);

				// The offset is the width change minus the border growth; for example, old border
				// 10, new border 20, old width 800 and new width 1000 give 10 - 20 + 1000 - 800 =
				// 190.
				CollectItemsVisitor visitor = new CollectItemsVisitor(item =>
				{
					var item2 = item as ICFCElement2;
					return item2 != null
						   && item2.PageArea == PageArea.VariableInOut;
				});
				_adapter.Host.ImplementationObject.Accept(visitor);
				long[] itemIds = Array.ConvertAll(new LList<ICFCItem>(visitor.Result).ToArray(), item => item.Id);

				action(new MoveAction(_adapter.Host, itemIds, offset));

				var routingImplObj = _adapter.Host.ImplementationObject as ICFCRoutingImplementationObject;
				if (routingImplObj != null)
				{
					// Page geometry has changed, so stored routing paths are dropped; this is done
					// directly, not through the undoable action callback.
					routingImplObj.RoutingPaths.Clear();
				}

				_adapter.InvalidateAll();
				_adapter.Validate();
			}

			#endregion
		}
	}
}
