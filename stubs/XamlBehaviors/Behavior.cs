// Stands in for Microsoft.Xaml.Behaviors (XAML behaviors for WPF; no registry serves it here): a behavior attached to one element.
using System;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
	/// <summary>
	/// A plain DependencyObject here, unlike the library's Behavior, an Animatable that can be
	/// frozen and cloned.
	/// </summary>
	public abstract class Behavior : DependencyObject
	{
		private readonly Type _associatedType;

		protected Behavior(Type associatedType)
		{
			_associatedType = associatedType;
		}

		protected DependencyObject AssociatedObjectCore { get; private set; }

		public void Attach(DependencyObject dependencyObject)
		{
			if (dependencyObject == AssociatedObjectCore)
				return;
			if (AssociatedObjectCore != null)
				throw new InvalidOperationException("The behavior is attached to another element already.");
			if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
				throw new InvalidOperationException("The behavior cannot be attached to " + dependencyObject.GetType().Name + ".");
			AssociatedObjectCore = dependencyObject;
			if (dependencyObject != null)
				OnAttached();
		}

		public void Detach()
		{
			if (AssociatedObjectCore == null)
				return;
			OnDetaching();
			AssociatedObjectCore = null;
		}

		protected virtual void OnAttached()
		{
		}

		protected virtual void OnDetaching()
		{
		}
	}

	public abstract class Behavior<T> : Behavior where T : DependencyObject
	{
		protected Behavior()
			: base(typeof(T))
		{
		}

		protected T AssociatedObject => (T)AssociatedObjectCore;
	}
}
