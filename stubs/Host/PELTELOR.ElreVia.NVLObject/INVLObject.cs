// Stands in for the host framework's INVLObject.
namespace PELTELOR.ElreVia.NVLObject
{
	public interface INVLObject
	{
	}
}
