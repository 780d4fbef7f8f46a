// Stands in for the host framework's IRepositoryFileReference.
using System.IO;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IRepositoryFileReference
	{
		string Name { get; }

		Stream OpenFileStream();
	}
}
