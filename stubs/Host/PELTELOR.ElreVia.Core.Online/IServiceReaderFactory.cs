// Stands in for the host framework's IServiceReaderFactory.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IServiceReaderFactory
	{
		IServiceReader Create(System.IO.Stream stream, TargetByteOrder byteOrder);
	}
}
