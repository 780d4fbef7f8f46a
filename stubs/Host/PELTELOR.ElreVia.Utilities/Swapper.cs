// Stands in for the host framework's Swapper: turns values read in this machine's byte order into the byte order of the data (Motorola: big-endian).
using System;

namespace PELTELOR.ElreVia.Utilities
{
	public class Swapper
	{
		private readonly bool _bSwap;

		public Swapper(bool bMotorolaByteOrder)
		{
			_bSwap = bMotorolaByteOrder == BitConverter.IsLittleEndian;
		}

		public ushort Swap(ushort value)
		{
			return _bSwap ? (ushort)((value >> 8) | (value << 8)) : value;
		}

		public uint Swap(uint value)
		{
			return _bSwap ? ((uint)Swap((ushort)value) << 16) | Swap((ushort)(value >> 16)) : value;
		}

		public int Swap(int value)
		{
			return (int)Swap((uint)value);
		}

		public ulong Swap(ulong value)
		{
			return _bSwap ? ((ulong)Swap((uint)value) << 32) | Swap((uint)(value >> 32)) : value;
		}
	}
}
