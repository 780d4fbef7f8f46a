using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A list of CFC items (the body's items, or an element's pins, texts and parameters). The list
	/// is the OwningList of each item it holds; an added item is raised after it is in, a removed one
	/// before it is out, on the list and on the implementation object above it.
	/// </summary>
	[TypeGuid("{5D2C6E1A-3B7F-4C19-9E42-1A8D0F6B2C71}")]
	public class CFCItemList : GenericObject2, ICFCItemList
	{
		[DefaultSerialization("Items")]
		private List<ICFCItem> _items = new List<ICFCItem>();

		private object _owner;

		public event CFCItemEventHandler ItemAdded;
		public event CFCItemEventHandler ItemRemoved;

		public object Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public ICFCItem this[int nIndex]
		{
			get { return _items[nIndex]; }
			set
			{
				RaiseRemoved(_items[nIndex]);
				_items[nIndex].OwningList = null;
				_items[nIndex] = value;
				value.OwningList = this;
				RaiseAdded(value);
			}
		}

		public bool Contains(ICFCItem item)
		{
			return IndexOf(item) >= 0;
		}

		public bool Contains(long nId)
		{
			return IndexOf(nId) >= 0;
		}

		/// <summary>
		/// The item itself, or a copy of it: the item with its id (the editor's undo keeps copies).
		/// </summary>
		public int IndexOf(ICFCItem item)
		{
			int nIndex = _items.IndexOf(item);
			return nIndex >= 0 || item == null ? nIndex : IndexOf(item.Id);
		}

		public int IndexOf(long nId)
		{
			return _items.FindIndex(item => item.Id == nId);
		}

		public int Add(ICFCItem item)
		{
			Insert(_items.Count, item);
			return _items.Count - 1;
		}

		public void Insert(int nIndex, ICFCItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			_items.Insert(nIndex, item);
			item.OwningList = this;
			RaiseAdded(item);
		}

		public void Remove(ICFCItem item)
		{
			int nIndex = IndexOf(item);
			if (nIndex >= 0)
				RemoveAt(nIndex);
		}

		public void Remove(long nId)
		{
			int nIndex = IndexOf(nId);
			if (nIndex >= 0)
				RemoveAt(nIndex);
		}

		public void RemoveAt(int nIndex)
		{
			ICFCItem item = _items[nIndex];
			RaiseRemoved(item);
			_items.RemoveAt(nIndex);
			item.OwningList = null;
		}

		public void Clear()
		{
			while (_items.Count > 0)
				RemoveAt(_items.Count - 1);
		}

		public void CopyTo(Array array, int nIndex)
		{
			((ICollection)_items).CopyTo(array, nIndex);
		}

		public IEnumerator GetEnumerator()
		{
			return _items.ToArray().GetEnumerator();
		}

		private CFCImplementationObject ImplementationObject
		{
			get
			{
				if (_owner is CFCImplementationObject)
					return (CFCImplementationObject)_owner;
				return _owner is CFCItem ? ((CFCItem)_owner).ImplementationObject : null;
			}
		}

		private void RaiseAdded(ICFCItem item)
		{
			CFCItemEventArgs e = new CFCItemEventArgs(item);
			if (ItemAdded != null)
				ItemAdded(this, e);
			CFCImplementationObject impl = ImplementationObject;
			if (impl != null)
				impl.RaiseItemAdded(e);
		}

		private void RaiseRemoved(ICFCItem item)
		{
			CFCItemEventArgs e = new CFCItemEventArgs(item);
			if (ItemRemoved != null)
				ItemRemoved(this, e);
			CFCImplementationObject impl = ImplementationObject;
			if (impl != null)
				impl.RaiseItemRemoved(e);
		}

		/// <summary>
		/// After reading, the items learn the list again.
		/// </summary>
		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			_items.RemoveAll(item => item == null);
			foreach (ICFCItem item in _items)
				item.OwningList = this;
		}

		/// <summary>
		/// A list of copies of the items (with their ids), owned by nobody until its owner takes it.
		/// </summary>
		public override object Clone()
		{
			CFCItemList clone = new CFCItemList();
			foreach (ICFCItem item in _items)
			{
				ICFCItem copy = (ICFCItem)item.Clone();
				clone._items.Add(copy);
				copy.OwningList = clone;
			}
			return clone;
		}
	}
}
