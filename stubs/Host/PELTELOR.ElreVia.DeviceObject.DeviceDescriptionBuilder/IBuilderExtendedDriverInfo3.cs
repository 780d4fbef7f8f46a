// Stands in for the host framework's IBuilderExtendedDriverInfo3.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderExtendedDriverInfo3 : IBuilderExtendedDriverInfo
	{
		IBuilderLib AddRequiredLibEx(string stName, string stVendor, string stVersion, string stIdentifier, string stDescription, string stPlaceholder);
	}
}
