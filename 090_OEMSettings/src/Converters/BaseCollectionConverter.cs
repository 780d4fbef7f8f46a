/*
 * Describes an array setting type: Type is the array type, BaseType is the element type used to
 * pick this converter, and the default is an empty array.
 */
namespace OEMSettings.Converters
{
	using CommunityToolkit.Diagnostics;
	using System;

	internal class BaseCollectionConverter<TValue> : ICollectionConverter
	{
		public object? DefaultValue => Array.Empty<TValue>();

		public Type Type => typeof(TValue[]);

		public Type BaseType => typeof(TValue);

		public object CreateCollection(object[] source)
		{
			return ConvertHelper.CreateCollection<TValue>(source);
		}
	}
}
