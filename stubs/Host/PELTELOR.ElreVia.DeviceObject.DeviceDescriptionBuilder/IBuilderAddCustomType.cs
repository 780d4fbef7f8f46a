// Stands in for the host framework's IBuilderAddCustomType.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderAddCustomType
	{
		void AddCustomType(ObjectNode node);

		void AddCustomType(string stCustomType);

		void AddCustomType(System.Xml.XmlElement element);
	}
}
