/*
 * Holds the fixed identifiers, parameter ids, offsets, XML element and attribute names, and
 * defaults shared across the client code. Every member is a const, so its value is copied into
 * each compiled caller. Changing one therefore means rebuilding every assembly that reads it, not
 * only this one.
 */
namespace MMS.Client
{
    public static class MmsConstants
    {
        /// <summary>
        /// This is the only id typed long; the other parameter ids are int.
        /// </summary>
        public const long NetAddressParameterId = 0;

        public const int MaxIedCount = 40;

        public const int ClientDeviceType = 43514;

        public const int MappingsFirstParameterId = 10002;

        public const int ReportFirstParameterId = 6010002;

        public const int MappingsQualityOffSet = 2;

        public const int MappingsOffSet = 1;

        public const int DataAttributeOffSet = 0;

        public const int ReportOffSet = 0;

        public const string IpType = "IP";

        public const string PSection = "P";

        public const string SCLName = "scl";

        public const string ClientDeviceId = "160E 1850";

        public const string IedNameAttributeName = "iedName";

        public const string ScdFileExtension = "scd";

        public const string IedAttributeName = "name";

        public const string IedAttributeDesc = "desc";

        public const string IedAttributeType = "type";

        public const string IedAttributeManufacturer = "manufacturer";

        public const string IedAttributeConfigVersion = "configVersion";

        public const int DefaultPort = 102;

        public const string PortType = "MMS-Port";

        public const string DefaultIpAddress = "0.0.0.0";

        /// <summary>
        /// The IED parameter ids run in sequence from 1 to 7.
        /// </summary>
        public const int IEDNameParameterId = 1;

        public const int IEDIpAddressParameterId = 2;

        public const int IEDTcpPortParameterId = 3;

        public const int IEDTypeParameterId = 4;

        public const int IEDManufacturerParameterId = 5;

        public const int IEDDescriptionParameterId = 6;

        public const int IEDVersionParameterId = 7;

        /// <summary>
        /// ScdNameParameterId and MD5HashParameterId reuse the values 6 and 7, which
        /// IEDDescriptionParameterId and IEDVersionParameterId also hold. A value alone does not
        /// show which constant it came from.
        /// </summary>
        public const int ScdNameParameterId = 6;

        public const int MD5HashParameterId = 7;

        public const int MaxDataAttributeLength = 129;

        public const string StructBType = "Struct";

        public const int IedDeviceType = 43512;

        public const string IedDeviceId = "160E 1851";

        public const string MappingsVariableNameSubElement = "VariableName";

        public const string ReportElementName = "Report";

        /// <summary>
        /// The status-check and message-timeout ids are 8, 9 and 11; no constant here uses 10.
        /// </summary>
        public const int EnableStatusCheckParameterId = 8;

        public const int StatusCheckValueParameterId = 9;

        public const int MessagetimeoutValueParameterId = 11;

        public const string IdAttributeName = "id";

        public const string ReportDiagnosticSubElement = "Diagnostic";

        public const int ReportDiagnosticOffSet = 3;
    }
}
