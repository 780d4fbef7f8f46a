// Stands in for the host framework's IBuilderExtendedDriverInfo.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderExtendedDriverInfo
	{
		IBuilderLib AddRequiredLib(string stName, string stVendor, string stVersion, string stIdentifier);

		IBuilderLib AddRequiredLib(string stName, string stVendor, string stVersion, string stIdentifier, string stPlaceholder);
	}
}
