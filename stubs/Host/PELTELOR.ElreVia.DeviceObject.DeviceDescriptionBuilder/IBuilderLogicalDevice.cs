// Stands in for the host framework's IBuilderLogicalDevice.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderLogicalDevice
	{
		void SetInsertAutoIndex(int nIndex);

		void AddMatchingLogicalDevice(int nType, string stId, string stVersion);
	}
}
