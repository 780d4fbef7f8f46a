/*
 * Extends LN so that an LN0 element also collects its ReportControl children into an array.
 */
namespace MMS.Client.Serializers
{
    using System.Xml.Serialization;

    public class LN0 : LN
    {
        [XmlElement("ReportControl", IsNullable = true)]
        public ReportControl[] ReportControls
        {
            get; set;
        }
    }
}
