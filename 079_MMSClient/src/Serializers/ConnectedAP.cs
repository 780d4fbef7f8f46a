/*
 * XmlSerializer binding for a ConnectedAP element. The apName and iedName attributes become
 * strings, and the single Address child becomes a nested object.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class ConnectedAP
    {
        [XmlAttribute("apName")]
        public string ApName
        {
            get; set;
        }

        [XmlAttribute("iedName")]
        public string IedName
        {
            get; set;
        }

        [XmlElement("Address", IsNullable = true)]
        public Address Address
        {
            get; set;
        }
    }
}
