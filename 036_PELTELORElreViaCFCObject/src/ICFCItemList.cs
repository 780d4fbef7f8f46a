/*
 * Defines an ordered, index-based list of CFC items that has an owner. Items can be looked up by
 * item or by id, and added, inserted or removed. The list raises ItemAdded and ItemRemoved events
 * for these changes.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>
    /// Definiert die Schnittstelle einer Liste, die als Inhalt oder Ausgang in CFC-Elementen auftritt.
    /// </summary>
    [ReleasedInterface]
    public interface ICFCItemList : IEnumerable, IGenericObject
	{
		object Owner { get; set; }

		int Count { get; }

		bool Contains (ICFCItem item);
		bool Contains (long nId);

		int IndexOf (ICFCItem item);
		int IndexOf (long nId);

		ICFCItem this[int nIndex] { get; set; }

		int Add (ICFCItem item);
		void Insert(int nIndex, ICFCItem item);
		void Remove (ICFCItem item);
		void Remove (long nId);
		void RemoveAt (int nIndex);
		void Clear();

		void CopyTo (Array array, int nIndex);

		event CFCItemEventHandler ItemAdded;
		event CFCItemEventHandler ItemRemoved;
    }
}
