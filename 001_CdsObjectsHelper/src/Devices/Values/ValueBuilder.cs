namespace CdsObjectsHelper.Devices.Values
{
    using CommunityToolkit.Diagnostics;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Collects registrations that map a value type to a converter type, and hands out a copy of
    /// them.
    /// </summary>
    internal class ValueBuilder : IValueBuilder
    {
        private readonly IDictionary<Type, Type> typeConverters;

        public ValueBuilder()
            : this(new Dictionary<Type, Type>())
        {
        }

        public ValueBuilder(IDictionary<Type, Type> typeConverters)
        {
            Guard.IsNotNull(typeConverters, nameof(typeConverters));

            this.typeConverters = typeConverters;
        }

        public IValueBuilder AddConverter<TValue, TConverter>()
            where TConverter : IValueConverter<TValue>
        {
            // Dictionary.Add throws ArgumentException if TValue is already registered, so each
            // type gets exactly one converter. Returning this lets the calls chain.
            this.typeConverters.Add(typeof(TValue), typeof(TConverter));
            return this;
        }

        public IDictionary<Type, Type> BuildTypeConverters()
        {
            // The copy means later AddConverter calls do not change a table that was already
            // built.
            return new Dictionary<Type, Type>(this.typeConverters);
        }
    }
}
