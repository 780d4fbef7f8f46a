// Stands in for the host framework's IBuilder.
using System.IO;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilder
	{
		void SetStringsNamespace(string stNamespace);

		void SetTypesNamespace(string stNamespace);

		void SetFilesNamespace(string stNamespace);

		IBuilderStringRef AddStringRef(string stLanguage, string stIdentifier, string stText);

		IBuilderFileRef AddFileRef(string stLanguage, string stNamespace, string stIdentifier, string stFileName);

		IBuilderValueType CreateValueType(string stType);

		IBuilderBitfieldType AddBitfieldType(string stName, string stBaseType);

		IBuilderStructType AddStructType(string stName);

		void AddRangeType(string stName, string stBaseType, string stMin, string stMax, string stDefault);

		IBuilderDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion);

		IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon);

		void BuildDeviceDescription(Stream stream);
	}
}
