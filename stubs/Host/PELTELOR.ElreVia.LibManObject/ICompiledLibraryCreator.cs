// Stands in for the host framework's ICompiledLibraryCreator.

namespace PELTELOR.ElreVia.LibManObject
{
	public interface ICompiledLibraryCreator
	{
		bool IsSignedCompiledLibraryInNewFormat(int nProjectHandle);

		bool IsLibraryPath(string stPath);

		string GetCompiledLibraryFileExtension(int nProjectHandle);
	}
}
