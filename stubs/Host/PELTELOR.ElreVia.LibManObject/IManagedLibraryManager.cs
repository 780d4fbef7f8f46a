// Stands in for the host framework's IManagedLibraryManager.
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface IManagedLibraryManager
	{
		ILibraryRepository GetRepository(int nIndex);

		ILibraryRepository[] GetAllRepositories();

		void InstallLibrary(ILibraryRepository repository, string stPath, bool bOverwrite);

		void SavePrimaryProjectAsCompiledLibrary(string stPath, Profile profile, PELTELOR.ElreVia.Core.Objects.IArchiveReporter reporter, RSA strongNameKey);

		RSA LoadStrongNameFile(string stPath);
		IManagedLibrary[] GetAllLibraries(bool bRecursive);

		string GetFilePath(IManagedLibrary library);
		IManagedLibrary FindLibrary(string stLibrary, out IManagedLibraryRepository repository);
	}
}
