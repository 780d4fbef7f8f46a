/*
 * Collects the ConnectedAP children of the element into one array.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class SubNetwork
    {
        [XmlElement("ConnectedAP", IsNullable = true)]
        public ConnectedAP[] ConnectedAP
        {
            get; set;
        }
    }
}
