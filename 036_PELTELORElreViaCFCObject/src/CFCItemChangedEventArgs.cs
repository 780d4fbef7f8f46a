/*
 * Carries one property change of a CFC item to event handlers. The constructor stores the item,
 * the property name and the old and new values. The read-only properties return them as given, and
 * CFCItemChangedEventHandler is the matching delegate.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// Event data for a changed property of a CFC item.
	/// </summary>
	[ReleasedClass]
	public class CFCItemChangedEventArgs : EventArgs
	{
		private ICFCItem _item;
		private string _stProperty;
		private object _oldValue;
		private object _newValue;

		/// <summary>
		/// No argument is checked, so a null item, name or value reaches the getters as is.
		/// </summary>
		public CFCItemChangedEventArgs(ICFCItem item, string stProperty, object oldValue, object newValue)
		{
			_item = item;
			_stProperty = stProperty;
			_oldValue = oldValue;
			_newValue = newValue;
		}

		public ICFCItem Item
		{
			get { return _item; }
		}

		public string Property
		{
			get { return _stProperty; }
		}

		public object OldValue
		{
			get { return _oldValue; }
		}

		public object NewValue
		{
			get { return _newValue; }
		}
	}

	[ReleasedDelegate]
	public delegate void CFCItemChangedEventHandler(object sender, CFCItemChangedEventArgs e);
}
