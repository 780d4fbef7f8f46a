using System;
using NetExtensions;

namespace CodeBaseUI.Loader
{
    /// <summary>
    /// Event arguments that refer to a property by its name.
    /// </summary>
    public class PropertyEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyEventArgs"/> class.
        /// </summary>
        /// <param name="propertyName">The name of the property referred.</param>
        public PropertyEventArgs(string propertyName)
        {
            // Null, empty or whitespace names are rejected, so every raised event carries a usable
            // property name.
            Contracts.RequireArgNotNullOrWhiteSpace(propertyName, "propertyName");
            this.PropertyName = propertyName;
        }

        /// <summary>
        /// Gets the name of the property referred.
        /// </summary>
        public string PropertyName { get; }
    }
}
