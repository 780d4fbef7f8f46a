// Stands in for Microsoft.Xaml.Behaviors' BehaviorCollection: the behaviors of one element, attached while they are in it.
using System.Collections.ObjectModel;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
	/// <summary>
	/// A plain Collection here, unlike the library's FreezableCollection, which can be frozen and
	/// cloned.
	/// </summary>
	public sealed class BehaviorCollection : Collection<Behavior>
	{
		internal BehaviorCollection(DependencyObject associatedObject)
		{
			AssociatedObject = associatedObject;
		}

		public DependencyObject AssociatedObject { get; }

		protected override void InsertItem(int index, Behavior item)
		{
			base.InsertItem(index, item);
			item.Attach(AssociatedObject);
		}

		protected override void SetItem(int index, Behavior item)
		{
			this[index].Detach();
			base.SetItem(index, item);
			item.Attach(AssociatedObject);
		}

		protected override void RemoveItem(int index)
		{
			this[index].Detach();
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			foreach (Behavior behavior in this)
				behavior.Detach();
			base.ClearItems();
		}
	}
}
