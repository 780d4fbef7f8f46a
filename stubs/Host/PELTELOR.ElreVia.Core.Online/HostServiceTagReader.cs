// Stands in for the host framework's reader of a service answer: a data tag whose bytes are read in order, or a complex tag (and the
// answer itself) whose sub-tags are enumerated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostServiceTagReader : IServiceTagReader, IServiceReader
	{
		private readonly byte[] _data;

		private readonly List<HostServiceTagReader> _children;

		private int _nPosition;

		public HostServiceTagReader(long lTagId, byte[] data)
		{
			TagId = lTagId;
			_data = data;
		}

		public HostServiceTagReader(long lTagId, params HostServiceTagReader[] children)
		{
			TagId = lTagId;
			_children = new List<HostServiceTagReader>(children);
		}

		public long TagId { get; }

		public bool IsDataTag => _data != null;

		public byte[] ReadBytes(int nCount)
		{
			if (_data == null || _nPosition + nCount > _data.Length)
				throw new EndOfBufferException();
			byte[] bytes = new byte[nCount];
			Buffer.BlockCopy(_data, _nPosition, bytes, 0, nCount);
			_nPosition += nCount;
			return bytes;
		}

		/// <summary>
		/// The bytes not read yet.
		/// </summary>
		public byte[] ReadBytes()
		{
			return ReadBytes(_data == null ? 0 : _data.Length - _nPosition);
		}

		public byte ReadByte() => ReadBytes(1)[0];

		public short ReadShort() => BitConverter.ToInt16(ReadBytes(2), 0);

		public ushort ReadUShort() => BitConverter.ToUInt16(ReadBytes(2), 0);

		public uint ReadUInt() => BitConverter.ToUInt32(ReadBytes(4), 0);

		public int ReadInt() => BitConverter.ToInt32(ReadBytes(4), 0);

		public ulong ReadULong() => BitConverter.ToUInt64(ReadBytes(8), 0);

		/// <summary>
		/// An answer built by the stand-in comes with no header of its own.
		/// </summary>
		public IServiceHeader Header => null;

		public int ContentSize => _data == null ? 0 : _data.Length;

		public string ReadString(Encoding encoding) => encoding.GetString(ReadBytes()).TrimEnd('\0');

		public IEnumerator GetEnumerator()
		{
			return (_children ?? new List<HostServiceTagReader>()).GetEnumerator();
		}
	}
}
