// Stands in for the host framework's IBuilderComponent.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderComponent
	{
		void SetUnit(IBuilderStringRef unit);

		void SetDescription(IBuilderStringRef description);
	}
}
