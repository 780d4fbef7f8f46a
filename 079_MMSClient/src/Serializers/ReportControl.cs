/*
 * Binds a ReportControl element, reading only its name attribute.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class ReportControl
    {
        [XmlAttribute("name")]
        public string Name
        {
            get;
            set;
        }
    }
}
