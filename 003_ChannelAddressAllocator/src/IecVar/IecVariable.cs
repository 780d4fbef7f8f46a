/*
 * Models a directly addressed IEC variable as a location letter, a size letter, a byte address and
 * a bit. It is parsed from or printed as text like %IX3.5, with letters always stored in upper
 * case. Every variable maps to one linear bit position, Address times 8 plus Bit. The ordering
 * operators compare that position, and the + and - operators step along it in units of the
 * variable's own size. Equality instead compares all four fields, so %IB1 and %IX1.0 share a
 * position, making neither < nor > true, yet they are not equal.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Evsatro.Utilities.IecVar
{
	/// <summary>
	/// A directly addressed IEC variable such as %IX3.5, %QB2 or %IW10. Address counts bytes
	/// whatever the size; Bit is used by bit-size ('X') variables only.
	/// </summary>
	public sealed class IecVariable
	{
		#region Fields

		/// <summary>
		/// Groups are: location I, Q or M; size X, B, W, D or L; the address digits; and an
		/// optional bit after a dot. Case is ignored and surrounding spaces are allowed.
		/// </summary>
		private static readonly Regex AddressPattern = new Regex(
			@"^\s*%([IQM])([XBWDL])(\d+)(?:\.(\d+))?\s*$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

		#endregion Fields

		#region Constructors

		public IecVariable(char location, char size, int address, int bit = 0)
		{
			Location = char.ToUpperInvariant(location);
			Size = char.ToUpperInvariant(size);
			Address = address;
			// Non-bit sizes always store bit 0, whatever value was passed.
			Bit = IsBit ? bit : 0;
		}

		public IecVariable(IecVariable variable) : this(variable.Location, variable.Size, variable.Address, variable.Bit) { }

		public IecVariable(string iecAddress)
		{
			// A null string is matched as empty text, so it fails and throws FormatException like
			// any other text outside the pattern.
			var match = AddressPattern.Match(iecAddress ?? string.Empty);
			if (!match.Success)
				throw new FormatException($"'{iecAddress}' is not an IEC direct address.");
			Location = char.ToUpperInvariant(match.Groups[1].Value[0]);
			Size = char.ToUpperInvariant(match.Groups[2].Value[0]);
			// A digit run too long for an int makes int.Parse throw OverflowException rather than
			// FormatException.
			Address = int.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture);
			// A bit is read only for size X, so '%IB3.5' parses as byte 3 with bit 0.
			Bit = IsBit && match.Groups[4].Success ? int.Parse(match.Groups[4].Value, CultureInfo.InvariantCulture) : 0;
		}

		#endregion Constructors

		#region Properties

		public char Location { get; private set; }

		public char Size { get; private set; }

		public int Address { get; private set; }

		public int Bit { get; private set; }

		public bool IsBit => Size == 'X';

		/// <summary>
		/// For example, %IX3.5 sits at 29 and %IW10 at 80. Using long arithmetic keeps Address * 8
		/// from overflowing for large addresses.
		/// </summary>
		private long BitPosition => Address * 8L + Bit;

		#endregion Properties

		#region Methods

		/// <summary>
		/// Any letter other than W, D and L, including X and B, counts as one byte.
		/// </summary>
		public int SizeInBytes()
		{
			switch (Size)
			{
				case 'W': return 2;
				case 'D': return 4;
				case 'L': return 8;
				default: return 1;
			}
		}

		/// <summary>
		/// Keeps the byte address; a variable leaving bit size drops its bit number.
		/// </summary>
		public void ChangeSize(char size)
		{
			Size = char.ToUpperInvariant(size);
			if (!IsBit)
				Bit = 0;
		}

		/// <summary>
		/// Moves the variable by count units of its own size: bits for 'X', bytes for 'B', two
		/// bytes for 'W' and so on.
		/// </summary>
		public static IecVariable operator +(IecVariable variable, int count)
		{
			// For %IX3.5 + 4 the unit is one bit, so 29 + 4 = 33, which gives address 4 and bit 1:
			// %IX4.1. For %IW10 + 1 the unit is 16 bits, so 80 + 16 = 96, which gives %IW12.
			var unitInBits = variable.IsBit ? 1L : variable.SizeInBytes() * 8L;
			var position = variable.BitPosition + count * unitInBits;
			// Flooring keeps the bit between 0 and 7 when the position goes negative. For example,
			// %IX0.0 - 1 gives position -1, address -1 and bit 7.
			var address = (int)Math.Floor(position / 8.0);
			return new IecVariable(variable.Location, variable.Size, address, (int)(position - address * 8L));
		}

		public static IecVariable operator -(IecVariable variable, int count) => variable + -count;

		public static bool operator <(IecVariable left, IecVariable right) => left.BitPosition < right.BitPosition;

		public static bool operator >(IecVariable left, IecVariable right) => left.BitPosition > right.BitPosition;

		public static bool operator <=(IecVariable left, IecVariable right) => left.BitPosition <= right.BitPosition;

		public static bool operator >=(IecVariable left, IecVariable right) => left.BitPosition >= right.BitPosition;

		/// <summary>
		/// Handles null on either side without calling Equals on a null reference.
		/// </summary>
		public static bool operator ==(IecVariable left, IecVariable right) => left is null ? right is null : left.Equals(right);

		public static bool operator !=(IecVariable left, IecVariable right) => !(left == right);

		public override bool Equals(object obj)
		{
			return obj is IecVariable other && other.Location == Location && other.Size == Size
				&& other.Address == Address && other.Bit == Bit;
		}

		/// <summary>
		/// Hashes the same four fields that Equals compares, so equal variables hash alike.
		/// </summary>
		public override int GetHashCode() => (Location, Size, Address, Bit).GetHashCode();

		public override string ToString()
		{
			// Appends '.bit' only for size X. For non-negative addresses, the output parses back
			// through the string constructor to an equal variable.
			var text = "%" + Location + Size + Address.ToString(CultureInfo.InvariantCulture);
			return IsBit ? text + "." + Bit.ToString(CultureInfo.InvariantCulture) : text;
		}

		#endregion Methods
	}
}
