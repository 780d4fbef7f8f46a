// Stands in for the host framework's library manager: the host's library repositories are not rebuilt, so the stand-in has none;
// it finds no library, and installing or saving a compiled library is refused.
using System;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	[SystemInterface("PELTELOR.ElreVia.LibManObject.IManagedLibraryManager")]
	public class HostManagedLibraryManager : IManagedLibraryManager8
	{
		/// <summary>
		/// Raised when a library was installed; the stand-in installs none.
		/// </summary>
		public event EventHandler Installed;

		public ILibraryRepository GetRepository(int nIndex) => null;

		public ILibraryRepository[] GetAllRepositories() => new ILibraryRepository[0];

		public void InstallLibrary(ILibraryRepository repository, string stPath, bool bOverwrite)
		{
			throw new NotSupportedException("The host stand-in has no library repository.");
		}

		public void SavePrimaryProjectAsCompiledLibrary(string stPath, Profile profile, PELTELOR.ElreVia.Core.Objects.IArchiveReporter reporter, RSA strongNameKey)
		{
			throw new NotSupportedException("The host stand-in has no library repository.");
		}

		public void SavePrimaryProjectAsCompiledLibrary(string stPath)
		{
			throw new NotSupportedException("The host stand-in has no library repository.");
		}

		public RSA LoadStrongNameFile(string stPath)
		{
			throw new NotSupportedException("The host stand-in reads no strong name files.");
		}

		public IManagedLibrary[] GetAllLibraries(bool bRecursive) => new IManagedLibrary[0];

		public string GetFilePath(IManagedLibrary library) => null;

		public IManagedLibrary FindLibrary(string stLibrary, out IManagedLibraryRepository repository)
		{
			repository = null;
			return null;
		}
	}
}
