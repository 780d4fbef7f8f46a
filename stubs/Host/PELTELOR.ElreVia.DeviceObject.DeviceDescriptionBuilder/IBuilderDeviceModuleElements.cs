// Stands in for the host framework's IBuilderDeviceModuleElements.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderDeviceModuleElements
	{
		IBuilderFixedAdapter CreateFixedAdapter(IBuilderModuleList moduleList);
		IBuilderVarAdapter CreateVarAdapter();
	}
}
