// Stands in for the host framework's IBuilder4.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilder4 : IBuilder3
	{
		bool ContainsTypeName(string stName);

		void AddArrayType(string stName, string stBaseType, int nMin, int nMax);

		IBuilderEnumType AddEnumType(string stName, string stBaseType);

		IBuilderDevice CreateDevice(IBuilderDeviceIdentification identification, IBuilderDeviceInfo info);

		IBuilderModuleDevice AddModuleDevice(string stModuleId, IBuilderDeviceInfo info);
	}
}
