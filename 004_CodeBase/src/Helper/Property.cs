using System;
using System.Linq.Expressions;

namespace CodeBase.Helper
{
    /// <summary>
    /// Provides some helper methods to avoid magic strings when
    /// implementing INotifyPropertyChanged and PropertyChanged,
    /// usefull when using WPF.
    /// </summary>
    public static class Property
    {
        /// <summary>
        /// Returns the name of a given property.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="propertyExpression">The property whose name is to be returned.</param>
        /// <returns>The name of the given property.</returns>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            // This works only for a direct member access such as () => Prop. A method call, or a
            // value type wrapped in a Convert, gives null here and then a NullReferenceException.
            MemberExpression memberExpression = propertyExpression.Body as MemberExpression;
            // Only the last member's name is returned, so () => a.B.C yields "C".
            return memberExpression.Member.Name;
        }
    }
}
