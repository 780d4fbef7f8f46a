// Stands in for the host framework's IDeviceDescriptionConverterFactory.
namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceDescriptionConverterFactory
	{
		string Name { get; }

		string FileFilter { get; }

		IDeviceDescriptionConverter Create();
	}
}
