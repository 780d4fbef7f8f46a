/*
 * Hands out one converter instance per value type, creating it on first request and caching it.
 * The table of type to converter type is built by the factory only when the first converter is
 * needed. An enum type with no registration falls back to EnumByIntConverter. Any other
 * unregistered type throws InvalidOperationException.
 */
namespace CdsObjectsHelper.Devices.Values
{
    using PELTELOR.ElreVia.Core.Components;
    using CommunityToolkit.Diagnostics;
    using System;
    using System.Collections.Generic;

    [TypeGuid("{E2F482B4-43A6-4B1C-8D72-E151BA2F6345}")]
    internal class ValueConverters : IValueConverters
    {
        #region Fields

        /// <summary>
        /// The Lazy uses its default thread-safe mode, so factory.Create runs at most once.
        /// </summary>
        private readonly Lazy<IDictionary<Type, Type>> lazyTypeConverters;
        private readonly Dictionary<Type, object> converters;

        #endregion

        #region Constructor

        public ValueConverters()
            : this(new ValueTypeConvertersFactory())
        {
        }

        public ValueConverters(IValueTypeConvertersFactory factory)
        {
            Guard.IsNotNull(factory, nameof(factory));

            this.lazyTypeConverters = new Lazy<IDictionary<Type, Type>>(factory.Create);
            this.converters = new Dictionary<Type, object>();
        }

        #endregion

        public IValueConverter<TValue> GetConverter<TValue>()
        {
            // The cast throws InvalidCastException if a table entry maps a type to a converter for
            // a different type.
            return (IValueConverter<TValue>)this.GetConverter(typeof(TValue));
        }

        internal object GetConverter(Type typeValue)
        {
            if (!this.converters.TryGetValue(typeValue, out object converter))
            {
                if (!this.lazyTypeConverters.Value.TryGetValue(typeValue, out Type typeConverter))
                {
                    if (!typeValue.IsEnum)
                    {
                        throw new InvalidOperationException("Not found converter for type " + typeValue.Name);
                    }

                    // For example, an enum Mode with no registration gets
                    // EnumByIntConverter<Mode>. A registered converter for the enum takes
                    // precedence over this fallback.
                    typeConverter = typeof(BuiltInConverters.Enums.EnumByIntConverter<>).MakeGenericType(typeValue);
                    converter = Activator.CreateInstance(typeConverter);
                    this.converters[typeValue] = converter;
                }
                else
                {
                    // Activator.CreateInstance needs a public parameterless constructor on the
                    // registered converter type.
                    converter = Activator.CreateInstance(typeConverter);
                    this.converters[typeValue] = converter;
                }
            }

            return converter;
        }
    }
}
