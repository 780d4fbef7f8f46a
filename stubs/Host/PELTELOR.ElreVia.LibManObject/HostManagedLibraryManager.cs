// Stands in for the host framework's library manager: one repository, a folder of library project files; saving a compiled library is
// refused (the host's compiler is not rebuilt).
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	[SystemInterface("PELTELOR.ElreVia.LibManObject.IManagedLibraryManager")]
	public class HostManagedLibraryManager : IManagedLibraryManager8
	{
		/// <summary>
		/// Raised when a library was installed.
		/// </summary>
		public event EventHandler Installed;

		private readonly HostLibraryRepository _repository = new HostLibraryRepository();

		public ILibraryRepository GetRepository(int nIndex) => nIndex == 0 ? _repository : null;

		public ILibraryRepository[] GetAllRepositories() => new ILibraryRepository[] { _repository };

		/// <summary>
		/// Copies the library project file, which must name its title, version and company, into the repository.
		/// </summary>
		public void InstallLibrary(ILibraryRepository repository, string stPath, bool bOverwrite)
		{
			if (HostManagedLibrary.Read(stPath) == null)
				throw new ArgumentException("The library has no title, version or company.", nameof(stPath));
			Directory.CreateDirectory(((HostLibraryRepository)repository).Folder);
			File.Copy(stPath, Path.Combine(((HostLibraryRepository)repository).Folder, Path.GetFileName(stPath)), bOverwrite);
			Installed?.Invoke(this, EventArgs.Empty);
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

		public IManagedLibrary[] GetAllLibraries(bool bRecursive) => _repository.Libraries;

		public string GetFilePath(IManagedLibrary library) => (library as HostManagedLibrary)?.FilePath;

		/// <summary>
		/// The library of that display name ("Title, Version (Company)"); a version "*" or none gives the newest.
		/// </summary>
		public IManagedLibrary FindLibrary(string stLibrary, out IManagedLibraryRepository repository)
		{
			string stTitle, stVersion, stCompany;
			new HostLibraryLoader().ParseDisplayName(stLibrary, out stTitle, out stVersion, out stCompany);
			IManagedLibrary library = _repository.Libraries
				.Where(l => string.Equals(l.Title, stTitle, StringComparison.OrdinalIgnoreCase) && (stCompany == null || string.Equals(l.Company, stCompany, StringComparison.OrdinalIgnoreCase))
					&& (string.IsNullOrEmpty(stVersion) || stVersion == "*" || l.Version.ToString() == stVersion))
				.OrderByDescending(l => l.Version).FirstOrDefault();
			repository = library == null ? null : _repository;
			return library;
		}
	}
}
