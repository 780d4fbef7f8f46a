// Stands in for the host framework's IExternalFileObject.
namespace PELTELOR.ElreVia.ExternalFileObject
{
	public interface IExternalFileObject
	{
	}
}
