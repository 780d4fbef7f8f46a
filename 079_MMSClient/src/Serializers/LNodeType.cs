/*
 * Holds an id attribute and the DO children of the element, read as DataObject items into DOs.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class LNodeType
    {
        [XmlAttribute("id")]
        public string Id
        {
            get; set;
        }

        [XmlElement("DO", IsNullable = true)]
        public DataObject[] DOs
        {
            get; set;
        }
    }
}
