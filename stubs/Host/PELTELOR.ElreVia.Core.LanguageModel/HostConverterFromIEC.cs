// Stands in for the host framework's converter from IEC literals: it reads the literal with the scanner stand-in.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostConverterFromIEC : IConverterFromIEC2
	{
		public long GetDuration(string stValue)
		{
			IToken token;
			HostScanner scanner = new HostScanner(stValue.Trim());
			if (scanner.GetNext(out token) != TokenType.TOKEN_DURATION)
				throw new FormatException(stValue);
			uint uiDuration = 0;
			bool bOverflow = false;
			scanner.GetDuration(token, ref uiDuration, ref bOverflow);
			if (bOverflow)
				throw new OverflowException(stValue);
			return uiDuration;
		}

		/// <summary>
		/// The value of a BOOL, string, duration, date/time, integer or real literal, with its type class.
		/// </summary>
		public void GetLiteralValue(string stLiteral, out object value, out TypeClass typeClass)
		{
			string stText = stLiteral.Trim();
			long lValue;
			double dValue;
			if (string.Equals(stText, "TRUE", StringComparison.OrdinalIgnoreCase) || string.Equals(stText, "FALSE", StringComparison.OrdinalIgnoreCase))
			{
				value = string.Equals(stText, "TRUE", StringComparison.OrdinalIgnoreCase);
				typeClass = TypeClass.T_BOOL;
			}
			else if (stText.Length >= 2 && (stText[0] == '\'' || stText[0] == '"') && stText[stText.Length - 1] == stText[0])
			{
				value = stText.Substring(1, stText.Length - 2);
				typeClass = stText[0] == '\'' ? TypeClass.T_STRING : TypeClass.T_WSTRING;
			}
			else if (stText.StartsWith("T#", StringComparison.OrdinalIgnoreCase) || stText.StartsWith("TIME#", StringComparison.OrdinalIgnoreCase))
			{
				value = TimeSpan.FromMilliseconds(GetDuration(stText));
				typeClass = TypeClass.T_TIME;
			}
			else if (System.Text.RegularExpressions.Regex.IsMatch(stText, "^(D|DATE|DT|DATE_AND_TIME|TOD|TIME_OF_DAY)#", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
			{
				string stType = stText.Substring(0, stText.IndexOf('#')).ToUpperInvariant();
				typeClass = stType[0] == 'T' ? TypeClass.T_TIMEOFDAY : stType == "DT" || stType == "DATE_AND_TIME" ? TypeClass.T_DATEANDTIME : TypeClass.T_DATE;
				value = typeClass == TypeClass.T_TIMEOFDAY ? GetTimeOfDay(stText) : typeClass == TypeClass.T_DATE ? GetDate(stText) : GetDateAndTime(stText);
			}
			else if (System.Text.RegularExpressions.Regex.IsMatch(stText, @"^([A-Za-z]+#)?((2|8|16)#[0-9A-Fa-f_]+|-?[0-9_]+)$"))
			{
				// A typed or based integer literal such as "UDINT#5", "INT#-5" or "16#2A".
				GetInteger(stText, out value, out typeClass);
			}
			else if (stText.StartsWith("REAL#", StringComparison.OrdinalIgnoreCase) || stText.StartsWith("LREAL#", StringComparison.OrdinalIgnoreCase))
				GetReal(stText, out value, out typeClass);
			else if (long.TryParse(stText.Replace("_", ""), System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out lValue))
			{
				typeClass = lValue >= int.MinValue && lValue <= int.MaxValue ? TypeClass.T_DINT : TypeClass.T_LINT;
				value = IntegerOf(lValue, typeClass);
			}
			else if (double.TryParse(stText.Replace("_", ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dValue))
			{
				value = dValue;
				typeClass = TypeClass.T_LREAL;
			}
			else
				throw new FormatException(stLiteral);
		}

		/// <summary>
		/// The value of an integer literal such as "42", "UINT#42" or "16#2A", in the .NET type of its IEC type (a BYTE a byte, an INT a short ...);
		/// an untyped literal is a DINT, or a LINT beyond.
		/// </summary>
		public void GetInteger(string stLiteral, out object value, out TypeClass typeClass)
		{
			string stText = stLiteral.Trim().Replace("_", "");
			int nHash = stText.LastIndexOf('#');
			int nBase = 10;
			HostCompiledType type = null;
			if (nHash >= 0)
			{
				int.TryParse(stText.Substring(0, nHash).Substring(stText.Substring(0, nHash).LastIndexOf('#') + 1), out nBase);
				if (nBase != 2 && nBase != 8 && nBase != 16)
					nBase = 10;
				if (!char.IsDigit(stText[0]))
					type = HostCompiledType.FromName(stText.Substring(0, stText.IndexOf('#')));
				stText = stText.Substring(nHash + 1);
			}
			long lValue = nBase == 10 ? long.Parse(stText, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture) : Convert.ToInt64(stText, nBase);
			typeClass = type != null ? type.Class : lValue >= int.MinValue && lValue <= int.MaxValue ? TypeClass.T_DINT : TypeClass.T_LINT;
			value = IntegerOf(lValue, typeClass);
		}

		private static object IntegerOf(long lValue, TypeClass typeClass)
		{
			switch (typeClass)
			{
				case TypeClass.T_BYTE:
				case TypeClass.T_USINT:
					return unchecked((byte)lValue);
				case TypeClass.T_SINT:
					return unchecked((sbyte)lValue);
				case TypeClass.T_WORD:
				case TypeClass.T_UINT:
					return unchecked((ushort)lValue);
				case TypeClass.T_INT:
					return unchecked((short)lValue);
				case TypeClass.T_DWORD:
				case TypeClass.T_UDINT:
					return unchecked((uint)lValue);
				case TypeClass.T_DINT:
					return unchecked((int)lValue);
				case TypeClass.T_LWORD:
				case TypeClass.T_ULINT:
					return unchecked((ulong)lValue);
				case TypeClass.T_BOOL:
					return lValue != 0;
				default:
					return lValue;
			}
		}

		/// <summary>
		/// The text of a WSTRING literal such as "\"abc\"", with '$' escapes resolved.
		/// </summary>
		public string GetDoubleByteString(string stLiteral)
		{
			string stText = (stLiteral ?? string.Empty).Trim();
			if (stText.Length >= 2 && stText[0] == '"' && stText[stText.Length - 1] == '"')
				stText = stText.Substring(1, stText.Length - 2);
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < stText.Length; i++)
			{
				if (stText[i] == '$' && i + 1 < stText.Length)
					i++;
				sb.Append(stText[i]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// The text of an IEC STRING literal such as 'abc': the quotes removed and each $-escape taken as the character after it.
		/// </summary>
		public string GetSingleByteString(string stLiteral)
		{
			string stText = (stLiteral ?? string.Empty).Trim();
			if (stText.Length >= 2 && stText[0] == '\'' && stText[stText.Length - 1] == '\'')
				stText = "\"" + stText.Substring(1, stText.Length - 2) + "\"";
			return GetDoubleByteString(stText);
		}

		/// <summary>
		/// The value of a real literal such as "1.5" or "REAL#1.5": a REAL (a float) when so typed, else an LREAL (a double).
		/// </summary>
		public void GetReal(string stLiteral, out object value, out TypeClass typeClass)
		{
			string stText = stLiteral.Trim();
			value = double.Parse(stText.Substring(stText.IndexOf('#') + 1).Replace("_", ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
			typeClass = stText.StartsWith("REAL#", StringComparison.OrdinalIgnoreCase) ? TypeClass.T_REAL : TypeClass.T_LREAL;
			if (typeClass == TypeClass.T_REAL)
				value = (float)(double)value;
		}

		public bool GetBoolean(string stLiteral)
		{
			object value;
			TypeClass typeClass;
			GetLiteralValue(stLiteral.Substring(stLiteral.IndexOf('#') + 1), out value, out typeClass);
			if (!(value is bool))
				throw new FormatException(stLiteral);
			return (bool)value;
		}

		/// <summary>
		/// "D#2024-01-31" (or DATE#).
		/// </summary>
		public DateTime GetDate(string stValue)
		{
			return ParseAfterPrefix(stValue, new[] { "yyyy-MM-dd", "yyyy-M-d" });
		}

		/// <summary>
		/// "DT#2024-01-31-12:30:00" (or DATE_AND_TIME#).
		/// </summary>
		public DateTime GetDateAndTime(string stValue)
		{
			return ParseAfterPrefix(stValue, new[] { "yyyy-MM-dd-HH:mm:ss", "yyyy-MM-dd-HH:mm:ss.FFF", "yyyy-M-d-H:m:s" });
		}

		/// <summary>
		/// "TOD#12:30:00" (or TIME_OF_DAY#); the date part is 1970-01-01.
		/// </summary>
		public DateTime GetTimeOfDay(string stValue)
		{
			DateTime time = ParseAfterPrefix(stValue, new[] { "HH:mm:ss", "HH:mm:ss.FFF", "H:m:s", "H:m:s.FFF" });
			return new DateTime(1970, 1, 1) + time.TimeOfDay;
		}

		private static DateTime ParseAfterPrefix(string stValue, string[] formats)
		{
			string stText = stValue.Trim();
			int nHash = stText.IndexOf('#');
			return DateTime.ParseExact(nHash >= 0 ? stText.Substring(nHash + 1) : stText, formats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
		}
	}
}
