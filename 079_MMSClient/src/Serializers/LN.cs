/*
 * Binds the lnClass, lnType, inst and prefix attributes of an LN element as strings. Because LN0
 * derives from this class, the same four attributes are also read for LN0 elements.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class LN
    {
        [XmlAttribute("lnClass")]
        public string LnClass
        {
            get; set;
        }

        [XmlAttribute("lnType")]
        public string LnType
        {
            get; set;
        }

        [XmlAttribute("inst")]
        public string Inst
        {
            get; set;
        }

        [XmlAttribute("prefix")]
        public string Prefix
        {
            get; set;
        }
    }
}
