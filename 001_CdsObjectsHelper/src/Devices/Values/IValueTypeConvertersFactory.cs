/*
 * Builds a dictionary keyed by Type whose values are also Type objects.
 */
namespace CdsObjectsHelper.Devices.Values
{
    using System;
    using System.Collections.Generic;

    public interface IValueTypeConvertersFactory
    {
        IDictionary<Type, Type> Create();
    }
}
