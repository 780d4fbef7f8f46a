// Stands in for the host framework's Crc32 (the CRC-32 of the zip format, polynomial 0xEDB88320).

namespace PELTELOR.ElreVia.Compression.Checksums
{
	public class Crc32
	{
		private static readonly uint[] s_table = CreateTable();

		private uint _crc = 0xFFFFFFFF;

		public long Value
		{
			get { return _crc ^ 0xFFFFFFFF; }
		}

		public void Reset()
		{
			_crc = 0xFFFFFFFF;
		}

		/// <summary>
		/// Adds the four bytes of the value, low byte first.
		/// </summary>
		public void Update(int nValue)
		{
			for (int i = 0; i < 4; i++)
				UpdateByte((byte)(nValue >> (8 * i)));
		}

		public void Update(byte[] buffer)
		{
			foreach (byte b in buffer)
				UpdateByte(b);
		}

		private void UpdateByte(byte b)
		{
			_crc = s_table[(_crc ^ b) & 0xFF] ^ (_crc >> 8);
		}

		private static uint[] CreateTable()
		{
			uint[] table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
			return table;
		}
	}
}
