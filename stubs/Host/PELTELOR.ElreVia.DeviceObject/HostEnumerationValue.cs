// Stands in for the host framework's value of an enumeration type: an <Enum> element of an <EnumType> of the description, with its
// identifier, value, visible name and description.
using System;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostEnumerationValue : IEnumerationValue
	{
		public HostEnumerationValue(XElement element)
		{
			Element = element;
		}

		public XElement Element { get; }

		public string Identifier => (string)Element.Attribute("identifier");

		public string Value => HostDeviceXml.Text(HostDeviceXml.Child(Element, "Value"));

		public string VisibleName => HostDeviceXml.Text(HostDeviceXml.Child(Element, "VisibleName")) ?? Identifier;

		public string Description => HostDeviceXml.Text(HostDeviceXml.Child(Element, "Description")) ?? string.Empty;
	}
}
