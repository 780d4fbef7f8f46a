/*
 * Holds an id attribute and the BDA children of the element, read in document order into the BDAs
 * array.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class DAType
    {
        [XmlAttribute("id")]
        public string Id
        {
            get; set;
        }

        [XmlElement("BDA", IsNullable = true)]
        public BDA[] BDAs
        {
            get; set;
        }
    }
}
