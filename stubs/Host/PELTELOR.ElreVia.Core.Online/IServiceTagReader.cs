// Stands in for the host framework's IServiceTagReader.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IServiceTagReader : System.Collections.IEnumerable
	{
		long TagId { get; }

		bool IsDataTag { get; }

		byte[] ReadBytes();

		short ReadShort();

		byte ReadByte();

		ushort ReadUShort();

		uint ReadUInt();

		string ReadString(System.Text.Encoding encoding);

		byte[] ReadBytes(int nCount);

		int ContentSize { get; }

		int ReadInt();

		ulong ReadULong();
	}
}
