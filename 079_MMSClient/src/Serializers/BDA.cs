/*
 * Holds the name, bType and type attributes of one element as strings; XmlSerializer leaves each
 * null when its attribute is absent.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class BDA
    {
        [XmlAttribute("name")]
        public string Name
        {
            get; set;
        }

        [XmlAttribute("bType")]
        public string BType
        {
            get; set;
        }

        [XmlAttribute("type")]
        public string Type
        {
            get; set;
        }
    }
}
