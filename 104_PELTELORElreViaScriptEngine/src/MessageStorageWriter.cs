using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine
{
	/// <summary>
	/// Receives what a script writes to one of its output streams and adds each completed line to
	/// the executor's script messages with the severity given here. A line without its line break
	/// waits in the buffer until the break is written.
	/// </summary>
	internal sealed class MessageStorageWriter : TextWriter
	{
		private readonly ScriptExecutor _executor;
		private readonly Severity _severity;
		private readonly StringBuilder _line = new StringBuilder();

		internal MessageStorageWriter(ScriptExecutor executor, Severity severity)
		{
			_executor = executor;
			_severity = severity;
		}

		public override Encoding Encoding
		{
			get { return Encoding.UTF8; }
		}

		public override void Write(char value)
		{
			if (value == '\n')
			{
				_executor.AddScriptMessage(_severity, _line.ToString().TrimEnd('\r'));
				_line.Clear();
			}
			else
			{
				_line.Append(value);
			}
		}

		/// <summary>
		/// The byte stream of the same output: the bytes written to it are decoded as UTF-8 and
		/// passed on to this writer.
		/// </summary>
		internal Stream CreateStream()
		{
			return new WriterStream(this);
		}

		private sealed class WriterStream : Stream
		{
			private readonly TextWriter _writer;
			private readonly Decoder _decoder = Encoding.UTF8.GetDecoder();

			internal WriterStream(TextWriter writer)
			{
				_writer = writer;
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				char[] chars = new char[_decoder.GetCharCount(buffer, offset, count)];
				int nChars = _decoder.GetChars(buffer, offset, count, chars, 0);
				_writer.Write(chars, 0, nChars);
			}

			public override bool CanRead => false;
			public override bool CanSeek => false;
			public override bool CanWrite => true;
			public override long Length => throw new NotSupportedException();
			public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
			public override void Flush() { }
			public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
			public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
			public override void SetLength(long value) => throw new NotSupportedException();
		}
	}
}
