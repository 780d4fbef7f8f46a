// Stands in for the host framework's IBuilderFB.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderFB
	{
		void SetInitialize(string stMethod);
	}
}
