// Stands in for the host framework's IBuilderDeviceInfo3.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderDeviceInfo3 : IBuilderDeviceInfo2
	{
		void AddSubCategory(IBuilderStringRef name, string stCategoryId);
		void AddSubCategory(IBuilderStringRef name, string stCategoryId, string stParentId);
	}
}
