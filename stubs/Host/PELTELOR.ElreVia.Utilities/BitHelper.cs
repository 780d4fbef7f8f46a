// Stands in for the host framework's BitHelper.

namespace PELTELOR.ElreVia.Utilities
{
	/// <summary>
	/// Reads and writes bit fields of instruction words and swaps byte order.
	/// Bit positions count from the least significant bit.
	/// </summary>
	public static class BitHelper
	{
		public static uint GetBit(uint value, int nPosition)
		{
			return (value >> nPosition) & 1u;
		}

		public static ushort GetBit(ushort value, int nPosition)
		{
			return (ushort)((value >> nPosition) & 1);
		}

		public static uint GetBits(uint value, int nPosition, int nCount)
		{
			if (nCount >= 32)
				return value >> nPosition;
			return (value >> nPosition) & ((1u << nCount) - 1u);
		}

		public static ushort GetBits(ushort value, int nPosition, int nCount)
		{
			return (ushort)GetBits((uint)value, nPosition, nCount);
		}

		public static void SetBit(ref uint value, int nPosition, bool bSet)
		{
			if (bSet)
				value |= 1u << nPosition;
			else
				value &= ~(1u << nPosition);
		}

		public static void SetBit(ref ushort value, int nPosition, bool bSet)
		{
			uint ui = value;
			SetBit(ref ui, nPosition, bSet);
			value = (ushort)ui;
		}

		public static void SetBits(ref uint value, int nPosition, int nCount, uint bits)
		{
			uint mask = nCount >= 32 ? 0xFFFFFFFFu : ((1u << nCount) - 1u);
			value = (value & ~(mask << nPosition)) | ((bits & mask) << nPosition);
		}

		public static void SetBits(ref ushort value, int nPosition, int nCount, uint bits)
		{
			uint ui = value;
			SetBits(ref ui, nPosition, nCount, bits);
			value = (ushort)ui;
		}

		public static ushort Swap(ushort value)
		{
			return (ushort)((value >> 8) | (value << 8));
		}

		public static uint Swap(uint value)
		{
			return (value >> 24) | ((value >> 8) & 0xFF00u) | ((value << 8) & 0xFF0000u) | (value << 24);
		}

		public static ulong Swap(ulong value)
		{
			return ((ulong)Swap((uint)value) << 32) | Swap((uint)(value >> 32));
		}

		public static void Swap(ref uint value)
		{
			value = Swap(value);
		}

		public static int Swap(int value)
		{
			return (int)Swap((uint)value);
		}

		public static void Swap(ref ulong value)
		{
			value = Swap(value);
		}

		public static ushort LoWord(uint value)
		{
			return (ushort)value;
		}

		public static byte LoByte(ushort value)
		{
			return (byte)value;
		}

		public static ushort HiWord(uint value)
		{
			return (ushort)(value >> 16);
		}
	}
}
