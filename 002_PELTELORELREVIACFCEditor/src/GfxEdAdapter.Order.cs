/*
 * Supports execution-order commands: a recursive feedback search for data-flow ordering, a small
 * page/index pair, and topology ordering, which removes the selected items and inserts them again
 * by topology. Both ordering executors derive from AbstractOrderExecutorImpl and use its _adapter
 * field and its Can(bool) overload.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	partial class GfxEdAdapter
	{
		private partial class OrderByDataFlowExecutorImpl : AbstractOrderExecutorImpl
		{
			/// <summary>
			/// Depth-first walk that follows input connections backward from elementThis and
			/// returns true if it reaches elementThat. itemIdsAlreadyInUse is the visited set
			/// shared across the recursion, so each element is expanded at most once. Inputs
			/// flagged true in itemIdsToFeedbacks are not followed.
			/// </summary>
			private static bool HasFeedback(ICFCElement elementThis, ICFCElement elementThat, LHashSet<long> itemIdsAlreadyInUse, LDictionary<long, bool[]> itemIdsToFeedbacks, 
				LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
			{
				Debug.Assert(elementThis != null);
				Debug.Assert(elementThat != null);
				Debug.Assert(itemIdsAlreadyInUse != null);
				Debug.Assert(itemIdsToFeedbacks != null);

				// The visited check runs before the match check, so an element reached a second
				// time is not reported, even when it is elementThat.
				if (itemIdsAlreadyInUse.Contains(elementThis.Id))
					return false;

				itemIdsAlreadyInUse.Add(elementThis.Id);

				if (elementThis.Id == elementThat.Id)
					return true;

				for (int i = 0; i < elementThis.Inputs.Count; i++)
				{
					bool[] feedbacks;
					// The feedback array is indexed by input position, so when present it needs at
					// least Inputs.Count entries.
					itemIdsToFeedbacks.TryGetValue(elementThis.Id, out feedbacks);
					if (feedbacks == null || !(feedbacks[i]))
					{
						ICFCElement element = GetElementConnectedAtInput(elementThis, i, inputPinIdsToOutputPinIds, implObj);
						if (element != null)
						{
							if (HasFeedback(element, elementThat, itemIdsAlreadyInUse, itemIdsToFeedbacks, inputPinIdsToOutputPinIds, implObj))
								return true;
						}
					}
				}
				return false;
			}

			/// <summary>
			/// Pairs a page with an index; both values are fixed at construction.
			/// </summary>
			private class PagePlusIndex
			{
				internal ICFCPage Page { get; private set; }
				internal int Index { get; private set; }

				internal PagePlusIndex(ICFCPage page, int index)
				{
					this.Page = page;
					this.Index = index;
				}
			}
		}

		private class OrderByTopologyExecutorImpl : AbstractOrderExecutorImpl
		{
			internal OrderByTopologyExecutorImpl(GfxEdAdapter adapter)
				: base(adapter)
			{
			}

			public override bool Can()
			{
				return Can(true);
			}

			public override void Do(Action<IUndoableAction> action)
			{
				// Item-changed events are suppressed during the batch of removals and insertions
				// and switched back on at the end.
				_adapter.IgnoreItemChangedEvents = true;
				LList<ICFCItem> topologicalInserts = new LList<ICFCItem>();
				// Walking backward keeps lower indexes valid while removals run; for example,
				// selected items at indexes 1 and 3 are removed 3 first, then 1, and are
				// reinserted in that same order.
				for (int i = _adapter.Host.ImplementationObject.Items.Count - 1; i >= 0; i--)
				{
					ICFCItem item = _adapter.Host.ImplementationObject.Items[i];
					GfxCell cell = _adapter.GetCellForItem(item.Id);
					if (cell != null && cell.Selected)
					{
						action.Invoke(new RemoveAction(_adapter.Host, new long[] { item.Id }, false, true));
						topologicalInserts.Add(item);
					}
				}
				// Reinsertion starts only after every selected item has been removed, so each
				// insert sees the diagram without any of the moved items.
				foreach (ICFCItem item in topologicalInserts)
				{
					action.Invoke(new TopologicalInsertAction(_adapter.Host, item, false, false));
				}
				_adapter.IgnoreItemChangedEvents = false;
			}
		}
	}
}
