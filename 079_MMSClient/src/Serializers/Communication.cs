/*
 * XmlSerializer binding for a Communication element that holds all its SubNetwork children as an
 * array.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class Communication
    {
        [XmlElement("SubNetwork", IsNullable = true)]
        public SubNetwork[] SubNetwork
        {
            get; set;
        }
    }
}
