// Stands in for the host framework's converter to IEC literals: it writes BOOL, string, duration and number values as literals.
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostConverterToIEC : IConverterToIEC
	{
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
