// Stands in for the host framework's converter to IEC literals: it writes BOOL, string, duration and number values as literals.
using System;
using System.Globalization;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostConverterToIEC : IConverterToIEC3
	{
		/// <summary>
		/// An integer literal of the type, such as "BYTE#12".
		/// </summary>
		public string GetInteger(object value, TypeClass typeClass)
		{
			// The type class's IEC name is its shortest "T_" name (T_BYTE rather than T_UINT8).
			string stType = Enum.GetNames(typeof(TypeClass)).Where(name => name.StartsWith("T_") && Enum.Parse(typeof(TypeClass), name).Equals(typeClass))
				.OrderBy(name => name.Length).Select(name => name.Substring(2)).FirstOrDefault() ?? typeClass.ToString();
			return stType + "#" + Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A WSTRING literal: the text in double quotes, a quote or dollar sign inside escaped with '$'.
		/// </summary>
		public string GetDoubleByteString(string stValue, bool bWithQuotes)
		{
			string stText = (stValue ?? string.Empty).Replace("$", "$$").Replace("\"", "$\"");
			return bWithQuotes ? "\"" + stText + "\"" : stText;
		}

		public string GetLiteralText(object value, TypeClass typeClass)
		{
			if (value is bool)
				return (bool)value ? "TRUE" : "FALSE";
			if (value is string)
				return typeClass == TypeClass.T_WSTRING ? "\"" + value + "\"" : "'" + value + "'";
			if (value is TimeSpan)
				return "T#" + ((TimeSpan)value).TotalMilliseconds.ToString(CultureInfo.InvariantCulture) + "ms";
			IFormattable formattable = value as IFormattable;
			return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A STRING literal: the text in single quotes, a quote or dollar sign inside escaped with '$'.
		/// </summary>
		public string GetSingleByteString(string stValue)
		{
			return "'" + stValue.Replace("$", "$$").Replace("'", "$'") + "'";
		}

		public string GetBoolean(bool bValue)
		{
			return GetLiteralText(bValue, TypeClass.T_BOOL);
		}
	}
}
