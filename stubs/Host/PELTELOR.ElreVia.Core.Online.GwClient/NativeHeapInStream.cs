// Stands in for the host framework's NativeHeapInStream: a stream read from a block of unmanaged memory, which it owns and frees when closed.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
	public class NativeHeapInStream : Stream
	{
		private IntPtr _data;
		private readonly int _nLength;
		private int _nPosition;

		public NativeHeapInStream(IntPtr data, int nLength)
		{
			_data = data;
			_nLength = nLength;
		}

		public override bool CanRead
		{
			get { return _data != IntPtr.Zero; }
		}

		public override bool CanSeek
		{
			get { return true; }
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override long Length
		{
			get { return _nLength; }
		}

		public override long Position
		{
			get { return _nPosition; }
			set { _nPosition = (int)value; }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int nCount = Math.Max(0, Math.Min(count, _nLength - _nPosition));
			Marshal.Copy(_data + _nPosition, buffer, offset, nCount);
			_nPosition += nCount;
			return nCount;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			Position = origin == SeekOrigin.Begin ? offset : origin == SeekOrigin.Current ? _nPosition + offset : _nLength + offset;
			return _nPosition;
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override void Flush()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (_data != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_data);
				_data = IntPtr.Zero;
			}
			base.Dispose(disposing);
		}
	}
}
