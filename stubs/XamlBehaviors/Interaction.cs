// Stands in for Microsoft.Xaml.Behaviors' Interaction: hands out the behavior collection of an element.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
	public static class Interaction
	{
		/// <summary>
		/// No change callback is registered here, unlike the library, whose metadata attaches a
		/// collection set on this property to its element.
		/// </summary>
		private static readonly DependencyProperty BehaviorsProperty =
			DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

		public static BehaviorCollection GetBehaviors(DependencyObject obj)
		{
			BehaviorCollection behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
			if (behaviors == null)
			{
				behaviors = new BehaviorCollection(obj);
				obj.SetValue(BehaviorsProperty, behaviors);
			}
			return behaviors;
		}
	}
}
