/*
 * Property attribute naming a type that must implement IIgnorePropertyProvider, plus a default
 * ignore flag; the constructor checks the type through Contracts before storing either value.
 */
using System;
using NetExtensions;

namespace DeviceBinding
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class IgnorePropertyAttribute : Attribute
    {
        public IgnorePropertyAttribute(Type ignoreProviderType, bool defaultIgnoreValue)
        {
            Contracts.RequireArgNotNull(ignoreProviderType, nameof(ignoreProviderType));
            // IsAssignableFrom also accepts the interface type itself.
            Contracts.Require(typeof(IIgnorePropertyProvider).IsAssignableFrom(ignoreProviderType), nameof(ignoreProviderType),
                            $"{ignoreProviderType} must implements {nameof(IIgnorePropertyProvider)}.");

            IgnoreProviderType = ignoreProviderType;
            DefaultIgnoreValue = defaultIgnoreValue;
        }

        public Type IgnoreProviderType { get; }

        public bool DefaultIgnoreValue { get; }
    }
}
