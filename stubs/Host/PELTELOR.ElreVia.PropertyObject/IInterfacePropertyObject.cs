// Stands in for the host framework's IInterfacePropertyObject.
namespace PELTELOR.ElreVia.PropertyObject
{
	public interface IInterfacePropertyObject
	{
	}
}
