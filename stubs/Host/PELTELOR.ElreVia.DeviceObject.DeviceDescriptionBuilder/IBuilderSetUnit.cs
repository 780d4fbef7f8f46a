// Stands in for the host framework's IBuilderSetUnit.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderSetUnit
	{
		void SetUnit(IBuilderStringRef unit);
	}
}
