// Stands in for the host framework's AuthFileStream, a file stream that goes to System.IO.FileStream.
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
	public class AuthFileStream : FileStream
	{
		public AuthFileStream(string path, FileMode mode)
			: base(path, mode)
		{
		}

		public AuthFileStream(string path, FileMode mode, FileAccess access)
			: base(path, mode, access)
		{
		}
	}
}
