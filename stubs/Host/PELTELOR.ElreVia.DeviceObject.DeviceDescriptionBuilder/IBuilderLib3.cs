// Stands in for the host framework's IBuilderLib3.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderLib3 : IBuilderLib
	{
		void LoadAsSystemLibrary(bool bSystemLibrary);
	}
}
