/*
 * Declares the base converter contract shared by scalar and collection converters: a Type and a
 * default value.
 */
namespace OEMSettings.Converters
{
    using System;

    internal interface IValueConverter
    {
        Type Type { get; }
        object DefaultValue { get; }
    }
}
