using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// Orders the elements of a CFC body by their data flow: an element runs after the elements that
	/// feed its inputs. A loop is broken at its marked feedback start (whose inputs from the loop are
	/// not waited for), else at its first element in the present order. Elements that don't depend on
	/// each other keep their present order; items that don't run keep their places.
	/// </summary>
	[TypeGuid("{C4A7E1F8-2B63-4D95-8E0A-7F3B9D2C6A14}")]
	public class CFCOrderByDataFlowService : ICFCOrderByDataFlowService
	{
		private ICFCImplementationObject _impl;
		private long[] _selectedPageIds;

		public void Initialize(ICFCImplementationObject implementationObject, long[] selectedPageIds)
		{
			if (implementationObject == null)
				throw new ArgumentNullException("implementationObject");
			_impl = implementationObject;
			_selectedPageIds = selectedPageIds;
		}

		/// <summary>
		/// Orders the items of each page (of the selected pages only, when pages were given; all items
		/// for a body without pages) in place and returns the body.
		/// </summary>
		public ICFCImplementationObject OrderByDataFlow()
		{
			List<ICFCItem> items = _impl.Items.Cast<ICFCItem>().ToList();
			Dictionary<long, List<ICFCElement>> sources = Sources(_impl);
			List<List<int>> segments = new List<List<int>>();
			bool bSelected = _selectedPageIds == null || !items.OfType<ICFCPage>().Any();
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i] is ICFCPage)
				{
					bSelected = _selectedPageIds == null || _selectedPageIds.Contains(items[i].Id);
					segments.Add(null);
				}
				else if (bSelected && IsOrdered(items[i]))
				{
					if (segments.Count == 0 || segments[segments.Count - 1] == null)
						segments.Add(new List<int>());
					segments[segments.Count - 1].Add(i);
				}
			}
			foreach (List<int> slots in segments.Where(segment => segment != null))
			{
				List<ICFCItem> ordered = Order(slots.Select(i => items[i]).ToList(), item => WaitsFor(item, sources));
				for (int n = slots.Count - 1; n >= 0; n--)
					_impl.Items.RemoveAt(slots[n]);
				for (int n = 0; n < slots.Count; n++)
					_impl.Items.Insert(slots[n], ordered[n]);
			}
			return _impl;
		}

		public bool ExecutionOrdersAreEqual(ICFCImplementationObject firstImplementation, ICFCImplementationObject secondImplementation)
		{
			return firstImplementation.Items.Cast<ICFCItem>().Where(IsOrdered).Select(item => item.Id)
				.SequenceEqual(secondImplementation.Items.Cast<ICFCItem>().Where(IsOrdered).Select(item => item.Id));
		}

		/// <summary>
		/// An element lies within a feedback when the data flow leads from it back to it; the loop's
		/// items are the elements that it feeds and that feed it.
		/// </summary>
		public bool IsWithinFeedback(ICFCElement element, out IEnumerable<long> feedbackAffectedItems)
		{
			Dictionary<long, List<ICFCElement>> sources = Sources(_impl);
			Dictionary<long, List<ICFCElement>> targets = new Dictionary<long, List<ICFCElement>>();
			foreach (KeyValuePair<long, List<ICFCElement>> pair in sources)
				foreach (ICFCElement source in pair.Value)
				{
					if (!targets.ContainsKey(source.Id))
						targets[source.Id] = new List<ICFCElement>();
					targets[source.Id].Add((ICFCElement)_impl.Find(pair.Key));
				}
			HashSet<long> downstream = Reach(element, targets);
			HashSet<long> upstream = Reach(element, sources);
			List<long> loop = downstream.Where(upstream.Contains).ToList();
			feedbackAffectedItems = loop;
			return loop.Contains(element.Id);
		}

		private static bool IsOrdered(ICFCItem item)
		{
			return item is ICFCItem4 && ((ICFCItem4)item).HasExecutionOrder;
		}

		/// <summary>
		/// The elements reached from the element in one or more steps (the element itself only along a loop).
		/// </summary>
		private static HashSet<long> Reach(ICFCElement element, Dictionary<long, List<ICFCElement>> next)
		{
			HashSet<long> reached = new HashSet<long>();
			Stack<ICFCElement> open = new Stack<ICFCElement>();
			open.Push(element);
			while (open.Count > 0)
			{
				List<ICFCElement> elements;
				if (next.TryGetValue(open.Pop().Id, out elements))
					foreach (ICFCElement other in elements.Where(other => other != null && reached.Add(other.Id)))
						open.Push(other);
			}
			return reached;
		}

		/// <summary>
		/// For each element, the elements whose outputs are wired to its inputs.
		/// </summary>
		private static Dictionary<long, List<ICFCElement>> Sources(ICFCImplementationObject impl)
		{
			Dictionary<long, List<ICFCElement>> sources = new Dictionary<long, List<ICFCElement>>();
			foreach (ICFCConnection connection in impl.Items.OfType<ICFCConnection>())
			{
				ICFCElement source = Owner(connection.SourcePin);
				ICFCElement destination = Owner(connection.DestinationPin);
				if (source == null || destination == null)
					continue;
				if (!sources.ContainsKey(destination.Id))
					sources[destination.Id] = new List<ICFCElement>();
				sources[destination.Id].Add(source);
			}
			return sources;
		}

		private static ICFCElement Owner(ICFCPin pin)
		{
			return pin != null && pin.OwningList != null ? pin.OwningList.Owner as ICFCElement : null;
		}

		/// <summary>
		/// Orders the items so that each comes after the items of the set that it waits for; of the items
		/// that may come next, the first in the given order comes first. A loop is broken at its marked
		/// feedback start, else at its first item. The editor's "order by data flow" orders its networks
		/// with this too.
		/// </summary>
		/// <param name="remaining">the items in their present order; emptied</param>
		/// <param name="waitsFor">for an item, the ids of the items that must come before it</param>
		public static List<ICFCItem> Order(List<ICFCItem> remaining, Func<ICFCItem, IEnumerable<long>> waitsFor)
		{
			HashSet<long> ids = new HashSet<long>(remaining.Select(item => item.Id));
			HashSet<long> placed = new HashSet<long>();
			List<ICFCItem> ordered = new List<ICFCItem>();
			while (remaining.Count > 0)
			{
				ICFCItem next = remaining.FirstOrDefault(item => waitsFor(item).All(id => id == item.Id || !ids.Contains(id) || placed.Contains(id)))
					?? remaining.FirstOrDefault(item => item is ICFCElement7 && ((ICFCElement7)item).IsFeedbackStart)
					?? remaining[0];
				remaining.Remove(next);
				ordered.Add(next);
				placed.Add(next.Id);
			}
			return ordered;
		}

		/// <summary>
		/// The elements feeding the item, less those in its loop when it is a feedback start.
		/// </summary>
		private IEnumerable<long> WaitsFor(ICFCItem item, Dictionary<long, List<ICFCElement>> sources)
		{
			List<ICFCElement> feeding;
			if (!sources.TryGetValue(item.Id, out feeding))
				return Enumerable.Empty<long>();
			IEnumerable<long> loop = Enumerable.Empty<long>();
			ICFCElement7 element = item as ICFCElement7;
			if (element != null && element.IsFeedbackStart)
				IsWithinFeedback(element, out loop);
			return feeding.Select(source => source.Id).Where(id => !loop.Contains(id));
		}
	}
}
