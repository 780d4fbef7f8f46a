using System;
using System.Globalization;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Conversions between IEC literals, byte lists and raw data of startup parameters.
	/// </summary>
	public static class ConvertHelper
	{
		/// <summary>
		/// Reads hex text such as "0A1B" into bytes; an odd last digit is dropped.
		/// </summary>
		public static byte[] HexStringToBytes(string stHex)
		{
			stHex = (stHex ?? string.Empty).Trim();
			byte[] data = new byte[stHex.Length / 2];
			for (int i = 0; i < data.Length; i++)
				data[i] = byte.Parse(stHex.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return data;
		}

		/// <summary>
		/// Writes the bytes as a comma-separated list of IEC hex literals, e.g. "16#01,16#FF".
		/// </summary>
		public static string ConvertArrayToString(byte[] data)
		{
			StringBuilder text = new StringBuilder();
			foreach (byte b in data)
			{
				if (text.Length > 0)
					text.Append(',');
				text.Append("16#").Append(b.ToString("X2", CultureInfo.InvariantCulture));
			}
			return text.ToString();
		}

		/// <summary>
		/// Reads the first iBitSize bits of the little-endian data as an integer, sign-extended when
		/// bSigned.
		/// </summary>
		public static long ConvertArrayToLong(byte[] data, bool bSigned, int iBitSize)
		{
			int nBytes = Math.Min(Math.Min(data.Length, 8), Math.Max(1, (iBitSize + 7) / 8));
			long value = 0;
			for (int i = nBytes - 1; i >= 0; i--)
				value = (value << 8) | data[i];
			int nBits = nBytes * 8;
			if (bSigned && nBits < 64 && (value & (1L << (nBits - 1))) != 0)
				value -= 1L << nBits;
			return value;
		}

		public static bool ConvertToUInt32(IConverterFromIEC converter, string stValue, out uint uiValue)
		{
			long value;
			bool bOk = ConvertToLong(converter, stValue, out value) && value >= 0 && value <= uint.MaxValue;
			uiValue = bOk ? (uint)value : 0;
			return bOk;
		}

		public static bool ConvertToByte(IConverterFromIEC converter, string stValue, out byte byValue)
		{
			long value;
			bool bOk = ConvertToLong(converter, stValue, out value) && value >= sbyte.MinValue && value <= byte.MaxValue;
			byValue = bOk ? unchecked((byte)value) : (byte)0;
			return bOk;
		}

		private static bool ConvertToLong(IConverterFromIEC converter, string stValue, out long value)
		{
			value = 0;
			try
			{
				object result;
				TypeClass typeClass;
				converter.GetInteger((stValue ?? string.Empty).Trim(), out result, out typeClass);
				value = Convert.ToInt64(result, CultureInfo.InvariantCulture);
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
