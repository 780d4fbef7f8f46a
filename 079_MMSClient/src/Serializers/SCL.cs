/*
 * Root type for deserializing an SCL document. XmlSerializer accepts only a root element named SCL
 * in the declared XML namespace. The root exposes the IED list, the data type templates and the
 * communication section.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    [XmlRoot("SCL", Namespace = "http://www.iec.ch/61850/2003/SCL")]
    public class SCL
    {
        [XmlElement("IED", IsNullable = true)]
        public IED[] IEDs
        {
            get; set;
        }

        [XmlElement("DataTypeTemplates", IsNullable = true)]
        public DataTypeTemplates DataTypeTemplates
        {
            get; set;
        }

        [XmlElement("Communication", IsNullable = true)]
        public Communication Communication
        {
            get; set;
        }
    }
}
