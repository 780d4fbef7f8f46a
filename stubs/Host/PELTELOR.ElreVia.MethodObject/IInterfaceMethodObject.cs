// Stands in for the host framework's IInterfaceMethodObject.
namespace PELTELOR.ElreVia.MethodObject
{
	public interface IInterfaceMethodObject
	{
	}
}
