// Stands in for the host framework's IBuilderEnumType.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderEnumType
	{
		IBuilderEnum AddEnum(string stIdentifier, IBuilderValueType value, IBuilderStringRef visibleName);
	}
}
