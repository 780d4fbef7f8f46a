/*
 * Holds per-scope state: ScopedValues carries an ObjectRef, and ScopedServiceStore keeps one
 * object per type for scoped factories to read later.
 */
using System;
using System.Collections.Generic;
using CodeObject;

namespace DependencyInjection
{
    internal class ScopedValues : IScopedValues
    {
        public ScopedValues(ObjectRef reference) => Reference = reference;

        public ObjectRef Reference { get; }
    }

    internal class ScopedServiceStore : IScopedServiceStore
    {
        private readonly Dictionary<Type, object> values;

        public ScopedServiceStore() => this.values = new Dictionary<Type, object>();

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the same type is added twice to one store.
        /// </summary>
        public void AddService<TValue>(TValue value) where TValue : class => this.values.Add(typeof(TValue), value);

        public TValue GetService<TValue>() where TValue : class =>
            this.values.TryGetValue(typeof(TValue), out object value) ? (TValue)value : default;
    }
}
