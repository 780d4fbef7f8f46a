// Stands in for the host framework's IBuilderVarAdapter.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderVarAdapter
	{
		void SetMax(int nMax);
	}
}
