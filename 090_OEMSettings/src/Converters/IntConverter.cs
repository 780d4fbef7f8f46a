/*
 * Parses integer text after removing every underscore, so "1_000" becomes 1000; on failure
 * rawValue holds 0 and false is returned.
 */
namespace OEMSettings.Converters
{
	using System;

	internal class IntConverter : IScalarConverter
	{
		public object DefaultValue => 0;

		public Type Type => typeof(int);

		public bool TryParseValue(string input, out object? rawValue)
		{
			var success = int.TryParse(input.Replace("_", string.Empty), out int value);
			rawValue = value;
			return success;
		}
	}
}
