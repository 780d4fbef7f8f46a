// Stands in for the host framework's IRepositoryFileReference2.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IRepositoryFileReference2 : IRepositoryFileReference
	{
		string GetFilePath { get; }
	}
}
