/*
 * Holds the name and type attributes of one element; LNodeType reads its DO children into this
 * class.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class DataObject
    {
        [XmlAttribute("name")]
        public string Name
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
