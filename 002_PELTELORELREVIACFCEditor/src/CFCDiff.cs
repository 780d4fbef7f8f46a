using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// The differences between two CFC bodies, item by item: the items of both bodies are paired by
	/// their ids, in the order of the left body followed by the items only the right one holds (the
	/// virtual items). An item only on the right is added, one only on the left deleted, a pair that
	/// the item comparer finds unequal changed; a pair that runs at another place has its execution
	/// order changed. Accepting takes the right side's version into the left body.
	/// </summary>
	[TypeGuid("{4B8D2F6A-E93C-4A17-B5D0-8C1E7F3A9B26}")]
	public class CFCDiff : ICFCDiff
	{
		private ICFCImplementationObject _left;
		private ICFCImplementationObject _right;
		private bool _bIgnoreWhitespace;
		private bool _bIgnoreComments;
		private ICFCItemComparer _comparer;
		private readonly List<DiffItem> _items = new List<DiffItem>();
		private readonly List<AcceptState> _acceptStates = new List<AcceptState>();
		private readonly Dictionary<long, int> _leftIds = new Dictionary<long, int>();

		public void Initialize(ICFCImplementationObject leftImplObj, ICFCImplementationObject rightImplObj, bool bIgnoreWhitespace, bool bIgnoreComments, bool bOpposeChanges)
		{
			_left = leftImplObj;
			_right = rightImplObj;
			_bIgnoreWhitespace = bIgnoreWhitespace;
			_bIgnoreComments = bIgnoreComments;
		}

		public void Calculate()
		{
			_comparer = APEnvironment.CreateCFCItemComparer();
			_comparer.Initialize(_left, _right);
			_items.Clear();
			_acceptStates.Clear();
			_leftIds.Clear();
			Dictionary<long, ICFCItem> rightById = new Dictionary<long, ICFCItem>();
			foreach (ICFCItem item in _right.Items)
				rightById[item.Id] = item;
			foreach (ICFCItem left in _left.Items)
			{
				ICFCItem right;
				rightById.TryGetValue(left.Id, out right);
				rightById.Remove(left.Id);
				_leftIds[left.Id] = _items.Count;
				Add(left, right);
			}
			foreach (ICFCItem right in _right.Items.Cast<ICFCItem>().Where(item => rightById.ContainsKey(item.Id)))
				Add(null, right);
		}

		private void Add(ICFCItem left, ICFCItem right)
		{
			DiffState state = DiffState.None;
			if (left == null)
				state = DiffState.Added;
			else if (right == null)
				state = DiffState.Deleted;
			else if (!_comparer.Equals(left, right, _bIgnoreWhitespace, _bIgnoreComments, false))
				state = DiffState.Changed;
			else if (ExecutionOrderChanged(left as ICFCElement, right as ICFCElement))
				state = DiffState.ExecutionOrderChanged;
			_items.Add(new DiffItem(state, left, right));
			_acceptStates.Add(state == DiffState.None ? AcceptState.Off : AcceptState.NotAccepted);
		}

		public int VirtualItemCount
		{
			get { return _items.Count; }
		}

		public ICFCImplementationObject VirtualLeftCFCImplementationObject
		{
			get { return _left; }
		}

		public ICFCImplementationObject VirtualRightCFCImplementationObject
		{
			get { return _right; }
		}

		public IDiffItem GetDiffItem(int nVirtualElement)
		{
			return _items[nVirtualElement];
		}

		public IDiffItem GetDiffItem(ICFCItem item)
		{
			return _items.FirstOrDefault(diff => Matches(diff.LeftItem, item) || Matches(diff.RightItem, item));
		}

		private static bool Matches(object diffItem, ICFCItem item)
		{
			return diffItem == item || (diffItem is ICFCItem && item != null && ((ICFCItem)diffItem).Id == item.Id);
		}

		public DiffState GetDiffState(int nVirtualElement)
		{
			return _items[nVirtualElement].DiffState;
		}

		public AcceptState GetAcceptState(int nVirtualElement)
		{
			return _acceptStates[nVirtualElement];
		}

		public void SetAcceptState(int nVirtualElement, AcceptState acceptState, ICFCImplementationObject impl)
		{
			_acceptStates[nVirtualElement] = acceptState;
		}

		/// <summary>
		/// The left body's item of the virtual item as the left body holds it now (a right item
		/// taken over holds its id); null where the left body has none.
		/// </summary>
		public ICFCItem GetVirtualLeftItem(int nVirtualElement)
		{
			foreach (KeyValuePair<long, int> pair in _leftIds.Where(pair => pair.Value == nVirtualElement))
			{
				ICFCItem item = _left.Find(pair.Key);
				if (item != null)
					return item;
			}
			return null;
		}

		public ICFCItem GetVirtualRightItem(int nVirtualElement)
		{
			return _items[nVirtualElement].RightItem as ICFCItem;
		}

		public int GetLeftDiffIndex(long nItemId)
		{
			int nIndex;
			return _leftIds.TryGetValue(nItemId, out nIndex) ? nIndex : -1;
		}

		/// <summary>
		/// The item of the left body with the old id now has the new id; an index of -1 keeps its
		/// virtual item (that of the right item with the new id, for an item taken over).
		/// </summary>
		public void ReplaceLeftDiffId(long nOldId, long nNewId, int nIndex)
		{
			if (nIndex < 0 && !_leftIds.TryGetValue(nOldId, out nIndex))
				nIndex = _items.FindIndex(diff => diff.RightItem is ICFCItem && ((ICFCItem)diff.RightItem).Id == nNewId);
			_leftIds.Remove(nOldId);
			if (nIndex >= 0)
				_leftIds[nNewId] = nIndex;
		}

		public void RemoveLeftDiffId(long nItemId)
		{
			_leftIds.Remove(nItemId);
		}

		public void ReplaceImplementationObject(ICFCImplementationObject impl, bool bLeft)
		{
			if (bLeft)
				_left = impl;
			else
				_right = impl;
			if (_comparer != null)
				_comparer.Initialize(_left, _right);
		}

		public bool ExecutionOrderChanged(ICFCElement leftElement, ICFCElement rightElement)
		{
			return leftElement != null && rightElement != null && _left.GetExecutionOrder(leftElement) != _right.GetExecutionOrder(rightElement);
		}

		public bool OnlyExecutionOrderChanged(IDiffItem diffItem)
		{
			return diffItem != null && _comparer.OnlyExecutionOrderChanged(diffItem.LeftItem as ICFCElement, diffItem.RightItem as ICFCElement, _bIgnoreWhitespace, _bIgnoreComments, false);
		}

		public bool StartOfFeedbackChanged(IDiffItem diffItem)
		{
			ICFCElement7 left = diffItem != null ? diffItem.LeftItem as ICFCElement7 : null;
			ICFCElement7 right = diffItem != null ? diffItem.RightItem as ICFCElement7 : null;
			return left != null && right != null && left.IsFeedbackStart != right.IsFeedbackStart;
		}

		public int Additions
		{
			get { return _items.Count(diff => diff.DiffState == DiffState.Added); }
		}

		public int Deletions
		{
			get { return _items.Count(diff => diff.DiffState == DiffState.Deleted); }
		}

		public int Changes
		{
			get { return _items.Count(diff => diff.DiffState == DiffState.Changed || diff.DiffState == DiffState.ExecutionOrderChanged); }
		}

		private class DiffItem : IDiffItem
		{
			public DiffItem(DiffState state, object left, object right)
			{
				DiffState = state;
				LeftItem = left;
				RightItem = right;
			}

			public DiffState DiffState { get; private set; }

			public object LeftItem { get; private set; }

			public object RightItem { get; private set; }
		}
	}
}
