// Stands in for the host framework's IBuilderValueType.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderValueType
	{
		void SetDefaultValue(string stValue);

		void AddElementValue(string stElement, string stValue);

		void AddElementValue(string stElement, IBuilderValueType value);
	}
}
