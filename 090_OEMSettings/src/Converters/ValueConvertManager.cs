/*
 * Registers the supported setting types (bool, int, string and string[]) and routes parsing,
 * defaults and array building to the matching converter. Scalars are keyed by their type and
 * collections by their element type, while a combined table keyed by exact type serves
 * CanConvertTo and GetDefaultValue. Parsing keeps the first scalar converter that succeeds, and
 * array building picks its converter from the first element's runtime type.
 */
namespace OEMSettings.Converters
{
	using CommunityToolkit.Diagnostics;
	using NetExtensions;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	internal class ValueConvertManager
	{
		private readonly IDictionary<Type, IScalarConverter> scalarConverters;
		private readonly IDictionary<Type, ICollectionConverter> collectionConverters;
		private readonly IDictionary<Type, IValueConverter> allConverters;

		public ValueConvertManager()
		{
			var scalarValueConverters = new IScalarConverter[]
			{
				new BoolConverter(),
				new IntConverter(),
				new StringConverter(),
			};

			var collectionValueConverters = new ICollectionConverter[]
			{
				new StringsConverter(),
			};

			IEnumerable<IValueConverter> converters = scalarValueConverters.Concat<IValueConverter>(collectionValueConverters);
			this.allConverters = CreateConverters(converters);
			this.scalarConverters = CreateConverters(scalarValueConverters);
			// Keyed by element type, so a sequence of strings finds this converter from
			// typeof(string).
			this.collectionConverters = CreateConverters(collectionValueConverters, c => c.BaseType);
		}

		public bool CanConvertTo(Type type)
		{
			return this.allConverters.ContainsKey(type);
		}

		public bool CanConvertToCollectionOf(Type baseType)
		{
			return this.collectionConverters.ContainsKey(baseType);
		}

		public object? GetDefaultValue(Type type)
		{
			return this.allConverters[type].DefaultValue;
		}

		/// <summary>
		/// Never returns false: either a converter accepts the input or an
		/// InvalidOperationException is thrown. The result depends on enumeration order, since "12"
		/// is an int to the int converter but a string to the string converter, which accepts
		/// everything.
		/// </summary>
		public bool TryParseScalarValue(string input, out object? rawValue)
		{
			foreach (IScalarConverter converter in this.scalarConverters.Values)
			{
				if (converter.TryParseValue(input, out rawValue))
				{
					return true;
				}
			}

			throw new InvalidOperationException($"Unexpected value '{input}'");
		}

		public object? ParseScalarValue(string input)
		{
			if (this.TryParseScalarValue(input, out object? value))
			{
				return value;
			}

			return null;
		}

		public object CreateCollection(object[] source)
		{
			Guard.IsNotNull(source, nameof(source));
			Guard.IsNotEmpty(source, nameof(source));

			var firstValue = source[0];
			var baseType = firstValue.GetType();

			return this.collectionConverters[baseType].CreateCollection(source);
		}

		private static IDictionary<Type, TConverter> CreateConverters<TConverter>(IEnumerable<TConverter> converters, Func<TConverter, Type>? keySelector = null)
			where TConverter : IValueConverter
		{
			keySelector ??= new Func<TConverter, Type>(c => c.Type);
			return converters.ToDictionary(keySelector)
				.ToReadOnlyDictionary();
		}
	}
}
