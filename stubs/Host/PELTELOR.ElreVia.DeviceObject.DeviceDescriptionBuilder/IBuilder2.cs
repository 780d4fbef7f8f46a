// Stands in for the host framework's IBuilder2.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilder2 : IBuilder
	{
		IBuilderDevice2 CreateDevice2(bool bHideInCatalogue, IBuilderDeviceIdentification identification, IBuilderDeviceInfo info);

		IBuilderModuleDevice2 AddModuleDevice2(string stModuleId, IBuilderDeviceInfo info);
	}
}
