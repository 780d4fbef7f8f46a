/*
 * Accepts any input unchanged, so parsing never fails; its default value is null.
 */
namespace OEMSettings.Converters
{
	using System;

	internal class StringConverter : IScalarConverter
	{
		public object? DefaultValue => null;

		public Type Type => typeof(string);

		public bool TryParseValue(string input, out object? rawValue)
		{
			rawValue = input;
			return true;
		}
	}
}
