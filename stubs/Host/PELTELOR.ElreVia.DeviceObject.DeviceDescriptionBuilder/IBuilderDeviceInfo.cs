// Stands in for the host framework's IBuilderDeviceInfo.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderDeviceInfo
	{
		void AddFileRef(string stKey, IBuilderFileRef file);

		void AddCategory(int nCategory);
	}
}
