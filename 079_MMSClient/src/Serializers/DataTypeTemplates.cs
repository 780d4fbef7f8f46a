/*
 * Binds the DataTypeTemplates section of an SCL file. The LNodeType, DOType and DAType children
 * are each collected into a separate array, matched by element name.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class DataTypeTemplates
    {
        [XmlElement("LNodeType", IsNullable = true)]
        public LNodeType[] LNodeTypes
        {
            get; set;
        }

        [XmlElement("DOType", IsNullable = true)]
        public DOType[] DOTypes
        {
            get; set;
        }

        [XmlElement("DAType", IsNullable = true)]
        public DAType[] DATypes
        {
            get; set;
        }
    }
}
