/*
 * Parses true/false text case-insensitively through bool.TryParse; on failure rawValue is still
 * set, to false, and false is returned.
 */
namespace OEMSettings.Converters
{
	using System;

	internal class BoolConverter : IScalarConverter
	{
		public object DefaultValue => false;

		public Type Type => typeof(bool);

		public bool TryParseValue(string input, out object? rawValue)
		{
			var success = bool.TryParse(input, out bool value);
			rawValue = value;
			return success;
		}
	}
}
