// Stands in for the host framework's IBuilderVarAdapter2.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderVarAdapter2 : IBuilderVarAdapter
	{
		void SetModuleList(IBuilderModuleList moduleList);
	}
}
