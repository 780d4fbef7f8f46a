// Stands in for the host framework's IManagedLibraryRepository: a repository that libraries are installed in.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface IManagedLibraryRepository : ILibraryRepository
	{
	}
}
