// Stands in for the host framework's IInterfacePropertyAccessorObject.
namespace PELTELOR.ElreVia.PropertyObject
{
	public interface IInterfacePropertyAccessorObject
	{
	}
}
