// Stands in for the host framework's IPOUMethodObject.
namespace PELTELOR.ElreVia.MethodObject
{
	public interface IPOUMethodObject
	{
		PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation { get; }
	}
}
