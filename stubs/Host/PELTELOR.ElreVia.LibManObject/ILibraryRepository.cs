// Stands in for the host framework's ILibraryRepository.

namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibraryRepository
	{
		string Name { get; }
	}
}
