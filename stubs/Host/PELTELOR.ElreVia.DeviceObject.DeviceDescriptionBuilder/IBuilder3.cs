// Stands in for the host framework's IBuilder3.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilder3 : IBuilder2
	{
		IBuilderDevice CreateDevice(IBuilderDeviceIdentification identification, IBuilderDeviceInfo info);
	}
}
