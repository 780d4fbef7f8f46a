using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// Event data for an item being added to or removed from a CFC.
	/// </summary>
	[ReleasedClass]
	public class CFCItemEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the item reference exactly as passed; the constructor does no null check, so
		/// handlers may receive a null Item.
		/// </summary>
		private ICFCItem _item;

		public CFCItemEventArgs(ICFCItem item)
		{
			_item = item;
		}

		public ICFCItem Item
		{
			get { return _item; }
		}
	}

	/// <summary>
	/// Shared by add and remove notifications, so handlers must tell the two apart by which event
	/// they subscribed to.
	/// </summary>
	[ReleasedDelegate]
	public delegate void CFCItemEventHandler(object sender, CFCItemEventArgs e);
}
