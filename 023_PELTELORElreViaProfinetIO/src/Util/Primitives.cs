/*
 * Parses the numeric text of GSDML attributes. ReadHex and ReadNumber are the base parsers, and
 * the Read methods narrow their ulong results to the wanted type. ValueList<T> expands
 * blank-separated numbers and "a..b" ranges into a flat list, which ReadValueList returns as an
 * array.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PELTELOR.ElreVia.ProfinetIO.Util
{
	/// <summary>
	/// Reads the numbers of a GSDML file: hexadecimal identifiers ("0x002A") and value lists
	/// ("1 2 5..8").
	/// </summary>
	internal static class Primitives
	{
		internal static UInt32 ReadIdentNr(string text)
		{
			return (UInt32)ReadHex(text);
		}

		internal static UInt16 ReadUInt16Hex(string text)
		{
			return (UInt16)ReadHex(text);
		}

		internal static UInt16[] ReadValueList(string text)
		{
			// Example: "1 2 5..8" gives 1, 2, 5, 6, 7, 8; a value above 65535 makes the conversion
			// throw.
			return ValueList<UInt16>.Create(text, TypeCode.UInt16).GetValues(x => x).ToArray();
		}

		/// <summary>
		/// Bytes written as "0x01,0x02" or "1,2".
		/// </summary>
		internal static byte[] ReadByteList(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return new byte[0];
			}
			// Commas and blanks both separate, so "0x01, 2" gives 1 and 2; each item may be hex or
			// decimal.
			return text.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => (byte)ReadNumber(x)).ToArray();
		}

		private static ulong ReadHex(string text)
		{
			// Null or empty text reads as 0 rather than throwing.
			if (string.IsNullOrEmpty(text))
			{
				return 0;
			}
			text = text.Trim();
			if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
			{
				// HexNumber parsing accepts no prefix, so it is removed first; text that is still
				// not hex throws FormatException.
				text = text.Substring(2);
			}
			return ulong.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		}

		internal static ulong ReadNumber(string text)
		{
			text = text.Trim();
			if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
			{
				return ReadHex(text);
			}
			// Without the prefix the text is read as decimal, so "10" is ten while "0x10" is
			// sixteen.
			return ulong.Parse(text, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// A GSDML value list: numbers and ranges separated by blanks, e.g. "1 2 5..8".
	/// </summary>
	internal class ValueList<T> where T : IComparable<T>
	{
		private readonly List<T> values = new List<T>();
		private readonly string text;

		private ValueList(string text)
		{
			// The trimmed text is kept for ToString; null becomes empty and yields an empty list.
			this.text = text == null ? string.Empty : text.Trim();
		}

		internal static ValueList<T> Create(string text, TypeCode typeCode)
		{
			ValueList<T> list = new ValueList<T>(text);
			foreach (string part in list.text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int range = part.IndexOf("..", StringComparison.Ordinal);
				if (range < 0)
				{
					// typeCode must name T's own type, or the unboxing cast throws.
					// Convert.ChangeType throws OverflowException for a number outside that type.
					list.values.Add((T)Convert.ChangeType(Primitives.ReadNumber(part), typeCode, CultureInfo.InvariantCulture));
					continue;
				}
				ulong first = Primitives.ReadNumber(part.Substring(0, range));
				ulong last = Primitives.ReadNumber(part.Substring(range + 2));
				// Ranges are inclusive, so 5..8 adds four values, and a range whose first value
				// exceeds its last adds none. Duplicates are kept.
				for (ulong value = first; value <= last; value++)
				{
					list.values.Add((T)Convert.ChangeType(value, typeCode, CultureInfo.InvariantCulture));
				}
			}
			return list;
		}

		internal bool Empty
		{
			get { return values.Count == 0; }
		}

		internal bool Contains(T value)
		{
			return values.Contains(value);
		}

		internal IEnumerable<T> GetValues(Func<T, T> convert)
		{
			// ToList runs convert on every value at once rather than lazily.
			return values.Select(convert).ToList();
		}

		public override string ToString()
		{
			return text;
		}
	}
}
