/*
 * Holds an access point's name attribute and a single Server child element; a null Server
 * serializes as an xsi:nil element.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class AccessPoint
    {
        [XmlAttribute("name")]
        public string Name
        {
            get; set;
        }

        [XmlElement("Server", IsNullable = true)]
        public Server Server
        {
            get; set;
        }
    }
}
