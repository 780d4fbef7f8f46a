/*
 * Declares a value converter that can also build a collection object from an array of objects.
 */
namespace OEMSettings.Converters
{
    using System;

    internal interface ICollectionConverter : IValueConverter
    {
        Type BaseType { get; }
        object CreateCollection(object[] source);
    }
}
