using System;
using System.IO;

namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// Compresses memory as it is written to the dump.
	/// </summary>
	internal interface ICompression
	{
		void Encode(BinaryWriter binWriter, byte[] data, int count);

		void WriteZero(BinaryWriter binWriter, int count);
	}

	/// <summary>
	/// Run-length encoding in blocks: a header byte below 0x80 is followed by header + 1 bytes
	/// written as they are; a header byte from 0x80 on is followed by one byte that repeats
	/// header - 0x80 + MinRun times.
	/// </summary>
	internal class RLECompression : ICompression
	{
		private const int MinRun = 3;
		private const int MaxRun = 0x7F + MinRun;
		private const int MaxLiterals = 0x80;

		public void Encode(BinaryWriter binWriter, byte[] data, int count)
		{
			int literalStart = 0;
			int i = 0;
			while (i < count)
			{
				int run = 1;
				while (i + run < count && run < MaxRun && data[i + run] == data[i])
				{
					run++;
				}
				if (run >= MinRun)
				{
					WriteLiterals(binWriter, data, literalStart, i - literalStart);
					WriteRun(binWriter, data[i], run);
					i += run;
					literalStart = i;
				}
				else
				{
					i += run;
				}
			}
			WriteLiterals(binWriter, data, literalStart, count - literalStart);
		}

		public void WriteZero(BinaryWriter binWriter, int count)
		{
			while (count >= MinRun)
			{
				int run = Math.Min(count, MaxRun);
				WriteRun(binWriter, 0, run);
				count -= run;
			}
			if (count > 0)
			{
				WriteLiterals(binWriter, new byte[count], 0, count);
			}
		}

		private static void WriteRun(BinaryWriter binWriter, byte value, int run)
		{
			binWriter.Write((byte)(0x80 + run - MinRun));
			binWriter.Write(value);
		}

		private static void WriteLiterals(BinaryWriter binWriter, byte[] data, int start, int count)
		{
			while (count > 0)
			{
				int n = Math.Min(count, MaxLiterals);
				binWriter.Write((byte)(n - 1));
				binWriter.Write(data, start, n);
				start += n;
				count -= n;
			}
		}
	}
}
