/*
 * Defines an attached property that ties an ICommand to a TreeViewItem's selection. When the value
 * is set in XAML or in code, the change callback puts a new ItemSelectedCommandBehavior holding
 * that command on the item in place of any earlier one. The command then runs whenever the item is
 * selected.
 */
namespace TargetWizard.TargetPages
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Microsoft.Xaml.Behaviors;

    public static class BehaviorService
    {
        #region ItemSelectedCommandBehaviorProperty 

        public static readonly DependencyProperty ItemSelectedCommandBehaviorProperty =
            DependencyProperty.RegisterAttached("ItemSelectedCommandBehavior",
                typeof(ICommand), typeof(BehaviorService), new PropertyMetadata(null,
                    OnItemSelectedCommandBehaviorChanged));

        public static ICommand GetItemSelectedCommandBehavior(DependencyObject dependencyObject)
        {
            return (ICommand)dependencyObject.GetValue(ItemSelectedCommandBehaviorProperty);
        }

        public static void SetItemSelectedCommandBehavior(DependencyObject dependencyObject, ICommand value)
        {
            dependencyObject.SetValue(ItemSelectedCommandBehaviorProperty, value);
        }

        private static void OnItemSelectedCommandBehaviorChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only TreeViewItem targets are handled. On any other element the value is stored but
            // does nothing.
            if (d is TreeViewItem treeView)
            {
                var behaviorCollection = Interaction.GetBehaviors(treeView);
                var existingBehavior = behaviorCollection.OfType<ItemSelectedCommandBehavior>().FirstOrDefault();
                // Removing the old behavior first leaves at most one behavior per item, so a
                // replaced command cannot also fire. Setting the property to null leaves the item
                // with no behavior.
                if (existingBehavior != null)
                {
                    behaviorCollection.Remove(existingBehavior);
                }

                if (e.NewValue is ICommand command)
                {
                    var navigationBehavior =
                        new ItemSelectedCommandBehavior { Command = command };
                    behaviorCollection.Add(navigationBehavior);
                }
            }
        }

        #endregion
    }
}
