/*
 * Supports property setters that raise a change notification only when the stored value actually
 * changes.
 */
namespace Utility.Helpers
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public static class MvvmHelper
    {
        public static bool UpdateField<TField>(
             object sender,
             PropertyChangedEventHandler eventHandler,
             ref TField field,
             TField value,
             [CallerMemberName] string propertyName = null)
        {
            // Equal values leave the field untouched and raise no event; the return value lets
            // callers run follow-up work only on a real change.
            if (EqualityComparer<TField>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            eventHandler?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
