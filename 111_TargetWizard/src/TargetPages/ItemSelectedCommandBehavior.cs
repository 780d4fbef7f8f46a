/*
 * Runs a command when its TreeViewItem raises Selected, passing the routed event args as the
 * parameter. The handler is hooked in OnAttached and unhooked in OnDetaching, so removing the
 * behavior from the item's behavior collection stops the command.
 */
namespace TargetWizard.TargetPages
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Microsoft.Xaml.Behaviors;

    /// <summary>
    /// An <see cref="Microsoft.Xaml.Behaviors.Behavior"/> to handle the item selected event.
    /// </summary>
    public class ItemSelectedCommandBehavior : Behavior<TreeViewItem>
    {
        public static readonly DependencyProperty CommandProperty
            = DependencyProperty.Register(nameof(Command), typeof(ICommand),
                typeof(ItemSelectedCommandBehavior), new PropertyMetadata(null));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Selected += this.AssociatedObject_ItemSelected;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Selected -= this.AssociatedObject_ItemSelected;
        }

        /// <summary>
        /// Selected is a bubbling routed event and nothing here sets Handled. Selecting a nested
        /// item therefore also runs the command on any ancestor item that carries this behavior.
        /// </summary>
        private void AssociatedObject_ItemSelected(object sender, RoutedEventArgs e)
        {
            // A null command, or CanExecute returning false, skips execution.
            if (Command != null && Command.CanExecute(e))
            {
                Command.Execute(e);
            }
        }
    }
}
