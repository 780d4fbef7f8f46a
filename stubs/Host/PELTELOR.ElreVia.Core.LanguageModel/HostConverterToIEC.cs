// Stands in for the host framework's converter to IEC literals: it writes BOOL, string, duration, date/time and number values as literals.
using System;
using System.Globalization;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostConverterToIEC : IConverterToIEC4, IConverterToIEC2
	{
		private readonly bool _bTyped = true;

		private readonly DisplayMode _displayMode = DisplayMode.Decimal;

		public HostConverterToIEC()
		{
		}

		/// <summary>
		/// A converter as the language model hands it out: typed integer literals carry their type; the display mode
		/// Hexadecimal writes plain "16#" literals, HexadecimalIEC typed ones.
		/// </summary>
		public HostConverterToIEC(bool hexadecimalValues, bool typed, DisplayMode displayMode)
		{
			_bTyped = typed;
			_displayMode = displayMode;
		}

		/// <summary>
		/// An integer literal of the type, such as "BYTE#12"; "16#C" or "BYTE#16#C" in a hexadecimal display mode.
		/// </summary>
		public string GetInteger(object value, TypeClass typeClass)
		{
			// The type class's IEC name is its shortest "T_" name (T_BYTE rather than T_UINT8).
			string stType = Enum.GetNames(typeof(TypeClass)).Where(name => name.StartsWith("T_") && Enum.Parse(typeof(TypeClass), name).Equals(typeClass))
				.OrderBy(name => name.Length).Select(name => name.Substring(2)).FirstOrDefault() ?? typeClass.ToString();
			bool bHex = (_displayMode == DisplayMode.Hexadecimal || _displayMode == DisplayMode.HexadecimalIEC) && value != null && Type.GetTypeCode(value.GetType()) >= TypeCode.SByte && Type.GetTypeCode(value.GetType()) <= TypeCode.UInt64;
			string stValue = bHex ? "16#" + ((IFormattable)value).ToString("X", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
			return _bTyped && (!bHex || _displayMode == DisplayMode.HexadecimalIEC) ? stType + "#" + stValue : stValue;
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
			if (value is DateTime)
				return typeClass == TypeClass.T_DATE ? GetDate((DateTime)value) : typeClass == TypeClass.T_TIMEOFDAY ? GetTimeOfDay((DateTime)value) : GetDateAndTime((DateTime)value);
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

		public string GetSingleByteString(string stValue, bool bWithQuotes)
		{
			string stText = GetSingleByteString(stValue ?? string.Empty);
			return bWithQuotes ? stText : stText.Substring(1, stText.Length - 2);
		}

		/// <summary>
		/// A real literal of the type, such as "REAL#1.5".
		/// </summary>
		public string GetReal(object value, TypeClass typeClass)
		{
			return GetInteger(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture), typeClass);
		}

		public string GetBoolean(bool bValue)
		{
			return GetLiteralText(bValue, TypeClass.T_BOOL);
		}

		/// <summary>
		/// "T#1h2m3s4ms"; a zero duration is "T#0ms".
		/// </summary>
		public string GetDuration(long lMilliseconds)
		{
			TimeSpan span = TimeSpan.FromMilliseconds(Math.Abs(lMilliseconds));
			System.Text.StringBuilder sb = new System.Text.StringBuilder(lMilliseconds < 0 ? "T#-" : "T#");
			if (span.Days > 0)
				sb.Append(span.Days).Append('d');
			if (span.Hours > 0)
				sb.Append(span.Hours).Append('h');
			if (span.Minutes > 0)
				sb.Append(span.Minutes).Append('m');
			if (span.Seconds > 0)
				sb.Append(span.Seconds).Append('s');
			if (span.Milliseconds > 0 || span == TimeSpan.Zero)
				sb.Append(span.Milliseconds).Append("ms");
			return sb.ToString();
		}

		public string GetDate(DateTime value)
		{
			return "D#" + value.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
		}

		public string GetDateAndTime(DateTime value)
		{
			return "DT#" + value.ToString("yyyy-MM-dd-HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
		}

		public string GetTimeOfDay(DateTime value)
		{
			return "TOD#" + value.ToString(value.Millisecond != 0 ? "HH:mm:ss.fff" : "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
