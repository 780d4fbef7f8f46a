// Stands in for the host framework's IBuilderParameterSection.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderParameterSection
	{
		IBuilderParameter AddParameter(long lParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValue);
	}
}
