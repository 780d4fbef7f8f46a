// Stands in for the host framework's NativeHeapOutStream: a stream written into a block of unmanaged memory, which it frees when closed.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
	public class NativeHeapOutStream : Stream
	{
		private int _nLength;
		private int _nPosition;

		public NativeHeapOutStream(int nSize)
		{
			Buffer = Marshal.AllocHGlobal(nSize);
			Capacity = nSize;
		}

		public IntPtr Buffer { get; private set; }

		public int Capacity { get; }

		public override bool CanRead
		{
			get { return false; }
		}

		public override bool CanSeek
		{
			get { return true; }
		}

		public override bool CanWrite
		{
			get { return Buffer != IntPtr.Zero; }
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

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (_nPosition + count > Capacity)
				throw new EndOfStreamException();
			Marshal.Copy(buffer, offset, Buffer + _nPosition, count);
			_nPosition += count;
			_nLength = Math.Max(_nLength, _nPosition);
		}

		public override int Read(byte[] buffer, int offset, int count)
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
			_nLength = (int)value;
		}

		public override void Flush()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (Buffer != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(Buffer);
				Buffer = IntPtr.Zero;
			}
			base.Dispose(disposing);
		}
	}
}
