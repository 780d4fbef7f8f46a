// Stands in for the host framework's IBuilderLib.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderLib
	{
		IBuilderFB AddFBInstance(string stFbName, string stInstanceName);
	}
}
