/*
 * XmlSerializer binding for an Address element, gathering every P child into an array.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class Address
    {
        [XmlElement("P", IsNullable = true)]
        public PSection[] PSection
        {
            get; set;
        }
    }
}
