// Stands in for the host framework's IBuilderDevice2.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderDevice2 : IBuilderDevice
	{
		void AddFunctionalAttribute(string stName, string stValue);
	}
}
