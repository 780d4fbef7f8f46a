// Stands in for the SFC graphical editor's SFCDiff: holds the diff item, accept state and index set for each element of either side.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.SFCObject;

namespace PELTELOR.ElreVia.SFCEditor
{
	public class SFCDiff
	{
		private readonly List<Entry> _entries = new List<Entry>();

		public void Add(ISFCElement left, ISFCElement right, DiffState diffState, AcceptState acceptState)
		{
			_entries.Add(new Entry { LeftItem = left, RightItem = right, DiffState = diffState, AcceptState = acceptState });
		}

		/// <summary>
		/// The item the element belongs to on the given side, with its accept state and its index in the diff.
		/// </summary>
		public IDiffItem GetDiffItem(ISFCElement element, bool bLeft, out AcceptState acceptState, out int nIndex)
		{
			nIndex = _entries.FindIndex(entry => (bLeft ? entry.LeftItem : entry.RightItem) == element);
			acceptState = nIndex >= 0 ? _entries[nIndex].AcceptState : AcceptState.Off;
			return nIndex >= 0 ? _entries[nIndex] : null;
		}

		private class Entry : IDiffItem
		{
			public DiffState DiffState { get; set; }

			public AcceptState AcceptState { get; set; }

			public object LeftItem { get; set; }

			public object RightItem { get; set; }
		}
	}
}
