using System;
using System.Collections.Generic;

namespace CdsObjectsHelper.Devices.Values
{
    /// <summary>
    /// Collects the converter type for each value type.
    /// </summary>
    public interface IValueBuilder
    {
        IValueBuilder AddConverter<TValue, TConverter>()
            where TConverter : IValueConverter<TValue>;

        IDictionary<Type, Type> BuildTypeConverters();
    }
}
