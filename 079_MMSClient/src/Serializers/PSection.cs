/*
 * Holds a type attribute and, through XmlText, the element's text content in Value.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class PSection
    {
        [XmlAttribute("type")]
        public string Type
        {
            get; set;
        }

        [XmlText]
        public string Value
        {
            get; set;
        }
    }
}
