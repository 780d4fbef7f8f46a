// Stands in for the host framework's Int32Union.
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Utilities
{
	/// <summary>Four bytes seen as any of the integer and floating point types that fit in them.</summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct Int32Union
	{
		[FieldOffset(0)] public int m_int;
		[FieldOffset(0)] public uint m_uint;
		[FieldOffset(0)] public float m_float;
		[FieldOffset(0)] public ushort m_ushort0;
		[FieldOffset(2)] public ushort m_ushort1;

		/// <summary>All four bytes zero.</summary>
		public static Int32Union Empty()
		{
			return new Int32Union();
		}

		/// <summary>Takes the first four bytes of the array, in the machine's byte order.</summary>
		public void SetBytes(byte[] bytes)
		{
			m_uint = BitConverter.ToUInt32(bytes, 0);
		}

		/// <summary>Writes the four bytes into the first four places of the array.</summary>
		public void GetBytes(byte[] bytes)
		{
			Array.Copy(BitConverter.GetBytes(m_uint), bytes, 4);
		}

		/// <summary>Writes the four bytes into the array from the given place on.</summary>
		public void ToArray(int nOffset, byte[] bytes)
		{
			Array.Copy(BitConverter.GetBytes(m_uint), 0, bytes, nOffset, 4);
		}
	}
}
