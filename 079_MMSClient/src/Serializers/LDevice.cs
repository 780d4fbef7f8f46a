/*
 * Binds an LDevice element: its inst attribute, its single LN0 child, and all LN children, which
 * are gathered into an array.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class LDevice
    {
        [XmlElement("LN", IsNullable = true)]
        public LN[] LN
        {
            get; set;
        }

        [XmlElement("LN0", IsNullable = true)]
        public LN0 LN0
        {
            get; set;
        }

        [XmlAttribute("inst")]
        public string Inst
        {
            get; set;
        }
    }
}
