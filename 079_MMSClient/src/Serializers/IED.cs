/*
 * Maps an IED element for XmlSerializer: the name, desc, type, manufacturer and configVersion
 * attributes as strings, with desc stored in Description, and one AccessPoint child.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class IED
    {
        [XmlAttribute("name")]
        public string Name
        {
            get; set;
        }

        [XmlAttribute("desc")]
        public string Description
        {
            get; set;
        }

        [XmlAttribute("type")]
        public string Type
        {
            get; set;
        }

        [XmlAttribute("manufacturer")]
        public string Manufacturer
        {
            get; set;
        }

        /// <summary>
        /// Kept as text; nothing here parses or compares the version.
        /// </summary>
        [XmlAttribute("configVersion")]
        public string ConfigVersion
        {
            get; set;
        }

        [XmlElement("AccessPoint", IsNullable = true)]
        public AccessPoint AccessPoint
        {
            get; set;
        }
    }
}
