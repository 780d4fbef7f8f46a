// Stands in for the host framework's Int64Union.
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Utilities
{
	/// <summary>Eight bytes seen as any of the integer and floating point types that fit in them.</summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct Int64Union
	{
		[FieldOffset(0)] public long m_long;
		[FieldOffset(0)] public ulong m_ulong;
		[FieldOffset(0)] public uint m_uint;
		[FieldOffset(0)] public float m_float;
		[FieldOffset(0)] public double m_double;
		[FieldOffset(0)] public byte m_byte;
		[FieldOffset(0)] public byte m_byte0;
		[FieldOffset(0)] public uint m_uint0;
		[FieldOffset(4)] public uint m_uint1;
		[FieldOffset(0)] public ushort m_ushort0;
		[FieldOffset(0)] public int m_int0;
		[FieldOffset(4)] public int m_int1;

		/// <summary>All eight bytes zero.</summary>
		public static Int64Union Empty()
		{
			return new Int64Union();
		}

		public byte[] GetBytes()
		{
			return BitConverter.GetBytes(m_ulong);
		}

		public void SetBytes(byte[] bytes)
		{
			byte[] full = new byte[8];
			Array.Copy(bytes, full, Math.Min(bytes.Length, 8));
			m_ulong = BitConverter.ToUInt64(full, 0);
		}
	}
}
