/*
 * Builds the table that maps value types to converter types. Each initializer runs against one
 * fresh builder: the built-in one first, then every plugin initializer in order.
 */
namespace CdsObjectsHelper.Devices.Values
{
    using CommunityToolkit.Diagnostics;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class ValueTypeConvertersFactory : IValueTypeConvertersFactory
    {
        private readonly IValueInitializer builtinInitializer;
        private readonly IEnumerable<IValueInitializer> pluginInitializers;

        public ValueTypeConvertersFactory()
            : this(new BuiltInConverters.BuiltinInitializer(), CdsObjectsHelper.AP.Deps.TryCreateValueInitializers())
        {
        }

        public ValueTypeConvertersFactory(IValueInitializer builtinInitializer, IEnumerable<IValueInitializer> pluginInitializers)
        {
            Guard.IsNotNull(builtinInitializer, nameof(builtinInitializer));
            Guard.IsNotNull(pluginInitializers, nameof(pluginInitializers));

            this.builtinInitializer = builtinInitializer;
            this.pluginInitializers = pluginInitializers;
        }

        public IDictionary<Type, Type> Create()
        {
            var valueBuilder = new ValueBuilder();
            // Prepend puts the built-ins first. A plugin that registers bool, int or string again
            // makes ValueBuilder throw instead of replacing the built-in converter.
            var initializers = this.pluginInitializers.Prepend(this.builtinInitializer);
            foreach (var item in initializers)
            {
                item.Initialize(valueBuilder);
            }

            // Each call returns a new table. ValueConverters calls it at most once, through its
            // Lazy.
            return valueBuilder.BuildTypeConverters();
        }
    }
}
