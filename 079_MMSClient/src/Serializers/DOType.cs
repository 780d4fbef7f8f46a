/*
 * Binds a DOType template element. Its id and cdc attributes are read as strings, and the repeated
 * DA and SDO children are each gathered into their own array.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class DOType
    {
        [XmlAttribute("id")]
        public string Id
        {
            get; set;
        }

        [XmlAttribute("cdc")]
        public string Cdc
        {
            get; set;
        }

        [XmlElement("DA", IsNullable = true)]
        public DA[] DAs
        {
            get; set;
        }

        [XmlElement("SDO", IsNullable = true)]
        public SDO[] SDO
        {
            get; set;
        }
    }
}
