// Stands in for the host framework's service reader factory (type guid as the boot application reader names it): it reads one service
// from a stream in the stand-in's own layout. A service is a 2-byte mark, a 2-byte header length, the header (whose last 4 bytes give the
// content length) and the content; the content is a run of tags, each a tag id and a size written 7 bits a byte (low bits first, the high
// bit set while more bytes follow); a tag whose id has bit 0x80 holds further tags, any other tag holds data. Numbers in the header follow
// the byte order; the data of the tags is read as HostServiceTagReader reads it (little endian).
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	[TypeGuid("{9B6D311B-A19A-4882-B618-C5CB0CF9CB8D}")]
	public class HostServiceReaderFactory : IServiceReaderFactory
	{
		public IServiceReader Create(Stream stream, TargetByteOrder byteOrder)
		{
			BinaryReader reader = new BinaryReader(stream);
			reader.ReadBytes(2);
			ushort nHeaderLength = (ushort)Number(reader.ReadBytes(2), byteOrder);
			byte[] header = reader.ReadBytes(nHeaderLength);
			if (header.Length != nHeaderLength || nHeaderLength < 4)
				throw new InvalidDataException("The service header is cut short.");
			uint nContentLength = (uint)Number(header, nHeaderLength - 4, 4, byteOrder);
			byte[] content = reader.ReadBytes((int)nContentLength);
			if (content.Length != nContentLength)
				throw new InvalidDataException("The service content is cut short.");
			int nPosition = 0;
			return new Service(new Header { Length = nHeaderLength, ContentLength = nContentLength }, Tags(content, ref nPosition, content.Length).ToArray());
		}

		private static List<HostServiceTagReader> Tags(byte[] content, ref int nPosition, int nEnd)
		{
			List<HostServiceTagReader> tags = new List<HostServiceTagReader>();
			while (nPosition < nEnd)
			{
				long lTagId = SevenBits(content, ref nPosition);
				int nSize = (int)SevenBits(content, ref nPosition);
				if (nSize < 0 || nPosition + nSize > nEnd)
					throw new InvalidDataException("A tag runs past its end.");
				if ((lTagId & 0x80) != 0)
				{
					int nChild = nPosition;
					tags.Add(new HostServiceTagReader(lTagId, Tags(content, ref nChild, nPosition + nSize).ToArray()));
				}
				else
				{
					byte[] data = new byte[nSize];
					Buffer.BlockCopy(content, nPosition, data, 0, nSize);
					tags.Add(new HostServiceTagReader(lTagId, data));
				}
				nPosition += nSize;
			}
			return tags;
		}

		private static long SevenBits(byte[] content, ref int nPosition)
		{
			long lValue = 0;
			for (int nShift = 0; ; nShift += 7)
			{
				if (nPosition >= content.Length || nShift > 28)
					throw new InvalidDataException("A tag's id or size is cut short.");
				byte b = content[nPosition++];
				lValue |= (long)(b & 0x7F) << nShift;
				if ((b & 0x80) == 0)
					return lValue;
			}
		}

		private static ulong Number(byte[] bytes, TargetByteOrder byteOrder) => Number(bytes, 0, bytes.Length, byteOrder);

		private static ulong Number(byte[] bytes, int nStart, int nCount, TargetByteOrder byteOrder)
		{
			ulong ulValue = 0;
			for (int i = 0; i < nCount; i++)
				ulValue |= (ulong)bytes[nStart + (byteOrder == TargetByteOrder.BigEndian ? nCount - 1 - i : i)] << (8 * i);
			return ulValue;
		}

		private class Header : IServiceHeader
		{
			public ushort Length { get; set; }

			public uint ContentLength { get; set; }
		}

		private class Service : IServiceReader
		{
			private readonly HostServiceTagReader[] _tags;

			public Service(IServiceHeader header, HostServiceTagReader[] tags)
			{
				Header = header;
				_tags = tags;
			}

			public IServiceHeader Header { get; }

			public System.Collections.IEnumerator GetEnumerator() => _tags.GetEnumerator();
		}
	}
}
