// Stands in for the host framework's IInterfaceObject.
namespace PELTELOR.ElreVia.InterfaceObject
{
	public interface IInterfaceObject
	{
	}
}
