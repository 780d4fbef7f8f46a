// Stands in for the host framework's ObjectNode: an object of the plug-in, written as XML for a device description's custom part.
using System.Xml.Linq;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public class ObjectNode
	{
		public ObjectNode(object value)
		{
			Value = value;
		}

		public object Value { get; }

		/// <summary>
		/// The object as an XML element of its own document.
		/// </summary>
		public static explicit operator System.Xml.XmlElement(ObjectNode node)
		{
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			document.LoadXml(node.ToXml().ToString());
			return document.DocumentElement;
		}

		public XElement ToXml()
		{
			XDocument document = new XDocument();
			using (System.Xml.XmlWriter writer = document.CreateWriter())
				new XmlSerializer(Value.GetType()).Serialize(writer, Value);
			return document.Root;
		}
	}
}
