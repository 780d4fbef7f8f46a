// Stands in for the host framework's IDUTObject.

namespace PELTELOR.ElreVia.DUTObject
{
	public interface IDUTObject
	{
	}
}
