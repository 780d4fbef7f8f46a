// Stands in for the host framework's library repository: a folder of installed library project files, $TMPDIR/LibraryRepository.
using System.IO;
using System.Linq;

namespace PELTELOR.ElreVia.LibManObject
{
	public class HostLibraryRepository : IManagedLibraryRepository
	{
		public string Name => "System";

		public string Folder { get; } = Path.Combine(Path.GetTempPath(), "LibraryRepository");

		public HostManagedLibrary[] Libraries => Directory.Exists(Folder)
			? Directory.GetFiles(Folder).Select(HostManagedLibrary.Read).Where(library => library != null).ToArray()
			: new HostManagedLibrary[0];
	}
}
