/*
 * Binds a Server element, collecting all of its LDevice children into an array.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class Server
    {
        [XmlElement("LDevice", IsNullable = true)]
        public LDevice[] LDevice
        {
            get; set;
        }
    }
}
