// Stands in for the host framework's IRepositoryFileReferenceCollection.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IRepositoryFileReferenceCollection
	{
		/// <summary>
		/// The file under the key, or null when the description names none.
		/// </summary>
		IRepositoryFileReference this[string stKey] { get; }
	}
}
