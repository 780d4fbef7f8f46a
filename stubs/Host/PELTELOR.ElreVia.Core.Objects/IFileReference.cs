// Stands in for the host framework's IFileReference.
namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IFileReference
	{
	}
}
