// Stands in for the host framework's ChunkedMemoryStream.
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
	/// <summary>A growable in-memory stream.</summary>
	public class ChunkedMemoryStream : MemoryStream
	{
		public ChunkedMemoryStream()
		{
		}

		public ChunkedMemoryStream(byte[] buffer)
		{
			Write(buffer, 0, buffer.Length);
			Position = 0;
		}
	}
}
