//------------------------------------------------------------------------------
// The resource class of the J1939 editor's strings (Strings.resx), as the resource designer writes it.
//------------------------------------------------------------------------------
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    internal sealed partial class Strings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Strings()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.DeviceEditorJ1939.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string Bit
        {
            get { return ResourceManager.GetString("Bit", resourceCulture); }
        }

        internal static string BitPosition
        {
            get { return ResourceManager.GetString("BitPosition", resourceCulture); }
        }

        internal static string BitPositionColumn
        {
            get { return ResourceManager.GetString("BitPositionColumn", resourceCulture); }
        }

        internal static string BitPositionDescription
        {
            get { return ResourceManager.GetString("BitPositionDescription", resourceCulture); }
        }

        internal static string BitSizeDescription
        {
            get { return ResourceManager.GetString("BitSizeDescription", resourceCulture); }
        }

        internal static string Broadcast
        {
            get { return ResourceManager.GetString("Broadcast", resourceCulture); }
        }

        internal static string ByteOrder
        {
            get { return ResourceManager.GetString("ByteOrder", resourceCulture); }
        }

        internal static string ByteOrderBigEnd
        {
            get { return ResourceManager.GetString("ByteOrderBigEnd", resourceCulture); }
        }

        internal static string ByteOrderDescription
        {
            get { return ResourceManager.GetString("ByteOrderDescription", resourceCulture); }
        }

        internal static string ByteOrderLittleEnd
        {
            get { return ResourceManager.GetString("ByteOrderLittleEnd", resourceCulture); }
        }

        internal static string BytePosition
        {
            get { return ResourceManager.GetString("BytePosition", resourceCulture); }
        }

        internal static string BytePositionDescription
        {
            get { return ResourceManager.GetString("BytePositionDescription", resourceCulture); }
        }

        internal static string ByteSizeDescription
        {
            get { return ResourceManager.GetString("ByteSizeDescription", resourceCulture); }
        }

        internal static string ConversionCategory
        {
            get { return ResourceManager.GetString("ConversionCategory", resourceCulture); }
        }

        internal static string CycleTimeFactor
        {
            get { return ResourceManager.GetString("CycleTimeFactor", resourceCulture); }
        }

        internal static string CycleTimeFactorDescription
        {
            get { return ResourceManager.GetString("CycleTimeFactorDescription", resourceCulture); }
        }

        internal static string DataLayoutEditorTitle
        {
            get { return ResourceManager.GetString("DataLayoutEditorTitle", resourceCulture); }
        }

        internal static string DataType
        {
            get { return ResourceManager.GetString("DataType", resourceCulture); }
        }

        internal static string DataTypeDecription
        {
            get { return ResourceManager.GetString("DataTypeDecription", resourceCulture); }
        }

        internal static string DatabaseAlreadyInstalled
        {
            get { return ResourceManager.GetString("DatabaseAlreadyInstalled", resourceCulture); }
        }

        internal static string DatabaseInstallError
        {
            get { return ResourceManager.GetString("DatabaseInstallError", resourceCulture); }
        }

        internal static string DatabaseNotSupported
        {
            get { return ResourceManager.GetString("DatabaseNotSupported", resourceCulture); }
        }

        internal static string DatabasePageName
        {
            get { return ResourceManager.GetString("DatabasePageName", resourceCulture); }
        }

        internal static string Default
        {
            get { return ResourceManager.GetString("Default", resourceCulture); }
        }

        internal static string Description
        {
            get { return ResourceManager.GetString("Description", resourceCulture); }
        }

        internal static string DescriptionDescription
        {
            get { return ResourceManager.GetString("DescriptionDescription", resourceCulture); }
        }

        internal static string DestinationAddress
        {
            get { return ResourceManager.GetString("DestinationAddress", resourceCulture); }
        }

        internal static string DestinationAddressDescription
        {
            get { return ResourceManager.GetString("DestinationAddressDescription", resourceCulture); }
        }

        internal static string DeviceGeneralPageName
        {
            get { return ResourceManager.GetString("DeviceGeneralPageName", resourceCulture); }
        }

        internal static string DeviceRxSignalsPageName
        {
            get { return ResourceManager.GetString("DeviceRxSignalsPageName", resourceCulture); }
        }

        internal static string DeviceTxSignalsPageName
        {
            get { return ResourceManager.GetString("DeviceTxSignalsPageName", resourceCulture); }
        }

        internal static string Double
        {
            get { return ResourceManager.GetString("Double", resourceCulture); }
        }

        internal static string EnableColumn
        {
            get { return ResourceManager.GetString("EnableColumn", resourceCulture); }
        }

        internal static string EnableConv
        {
            get { return ResourceManager.GetString("EnableConv", resourceCulture); }
        }

        internal static string EnableConvDescription
        {
            get { return ResourceManager.GetString("EnableConvDescription", resourceCulture); }
        }

        internal static string ErrorEmptyText
        {
            get { return ResourceManager.GetString("ErrorEmptyText", resourceCulture); }
        }

        internal static string ErrorNoDoubleValue
        {
            get { return ResourceManager.GetString("ErrorNoDoubleValue", resourceCulture); }
        }

        internal static string ErrorWrongPGTypeBroadcast
        {
            get { return ResourceManager.GetString("ErrorWrongPGTypeBroadcast", resourceCulture); }
        }

        internal static string ErrorWrongPGTypeP2P
        {
            get { return ResourceManager.GetString("ErrorWrongPGTypeP2P", resourceCulture); }
        }

        internal static string Float
        {
            get { return ResourceManager.GetString("Float", resourceCulture); }
        }

        internal static string GeneralCategory
        {
            get { return ResourceManager.GetString("GeneralCategory", resourceCulture); }
        }

        internal static string IECDataType
        {
            get { return ResourceManager.GetString("IECDataType", resourceCulture); }
        }

        internal static string IECDataTypeDescription
        {
            get { return ResourceManager.GetString("IECDataTypeDescription", resourceCulture); }
        }

        internal static string IndustryGroup0
        {
            get { return ResourceManager.GetString("IndustryGroup0", resourceCulture); }
        }

        internal static string IndustryGroup1
        {
            get { return ResourceManager.GetString("IndustryGroup1", resourceCulture); }
        }

        internal static string IndustryGroup2
        {
            get { return ResourceManager.GetString("IndustryGroup2", resourceCulture); }
        }

        internal static string IndustryGroup3
        {
            get { return ResourceManager.GetString("IndustryGroup3", resourceCulture); }
        }

        internal static string IndustryGroup4
        {
            get { return ResourceManager.GetString("IndustryGroup4", resourceCulture); }
        }

        internal static string IndustryGroup5
        {
            get { return ResourceManager.GetString("IndustryGroup5", resourceCulture); }
        }

        internal static string IndustryGroup67
        {
            get { return ResourceManager.GetString("IndustryGroup67", resourceCulture); }
        }

        internal static string InstallingDatabase
        {
            get { return ResourceManager.GetString("InstallingDatabase", resourceCulture); }
        }

        internal static string LampsNotSupported
        {
            get { return ResourceManager.GetString("LampsNotSupported", resourceCulture); }
        }

        internal static string Length
        {
            get { return ResourceManager.GetString("Length", resourceCulture); }
        }

        internal static string LengthBits
        {
            get { return ResourceManager.GetString("LengthBits", resourceCulture); }
        }

        internal static string LengthBytes
        {
            get { return ResourceManager.GetString("LengthBytes", resourceCulture); }
        }

        internal static string MaxValue
        {
            get { return ResourceManager.GetString("MaxValue", resourceCulture); }
        }

        internal static string MaxValueDescription
        {
            get { return ResourceManager.GetString("MaxValueDescription", resourceCulture); }
        }

        internal static string MinValue
        {
            get { return ResourceManager.GetString("MinValue", resourceCulture); }
        }

        internal static string MinValueDescription
        {
            get { return ResourceManager.GetString("MinValueDescription", resourceCulture); }
        }

        internal static string Name
        {
            get { return ResourceManager.GetString("Name", resourceCulture); }
        }

        internal static string NoDatabaseInstalled
        {
            get { return ResourceManager.GetString("NoDatabaseInstalled", resourceCulture); }
        }

        internal static string Offset
        {
            get { return ResourceManager.GetString("Offset", resourceCulture); }
        }

        internal static string OffsetDescription
        {
            get { return ResourceManager.GetString("OffsetDescription", resourceCulture); }
        }

        internal static string PGN
        {
            get { return ResourceManager.GetString("PGN", resourceCulture); }
        }

        internal static string PGNDescription
        {
            get { return ResourceManager.GetString("PGNDescription", resourceCulture); }
        }

        internal static string PGNSPNColumn
        {
            get { return ResourceManager.GetString("PGNSPNColumn", resourceCulture); }
        }

        internal static string PGNameDescription
        {
            get { return ResourceManager.GetString("PGNameDescription", resourceCulture); }
        }

        internal static string PGTypeColumn
        {
            get { return ResourceManager.GetString("PGTypeColumn", resourceCulture); }
        }

        internal static string Peer2Peer
        {
            get { return ResourceManager.GetString("Peer2Peer", resourceCulture); }
        }

        internal static string Priority
        {
            get { return ResourceManager.GetString("Priority", resourceCulture); }
        }

        internal static string PriorityDescription
        {
            get { return ResourceManager.GetString("PriorityDescription", resourceCulture); }
        }

        internal static string SPN
        {
            get { return ResourceManager.GetString("SPN", resourceCulture); }
        }

        internal static string SPNDescription
        {
            get { return ResourceManager.GetString("SPNDescription", resourceCulture); }
        }

        internal static string Scaling
        {
            get { return ResourceManager.GetString("Scaling", resourceCulture); }
        }

        internal static string ScalingDescription
        {
            get { return ResourceManager.GetString("ScalingDescription", resourceCulture); }
        }

        internal static string SearchCueSignal
        {
            get { return ResourceManager.GetString("SearchCueSignal", resourceCulture); }
        }

        internal static string SignalInfo
        {
            get { return ResourceManager.GetString("SignalInfo", resourceCulture); }
        }

        internal static string SignalNameDescription
        {
            get { return ResourceManager.GetString("SignalNameDescription", resourceCulture); }
        }

        internal static string Signed
        {
            get { return ResourceManager.GetString("Signed", resourceCulture); }
        }

        internal static string SourceAddress
        {
            get { return ResourceManager.GetString("SourceAddress", resourceCulture); }
        }

        internal static string SourceAddressDescription
        {
            get { return ResourceManager.GetString("SourceAddressDescription", resourceCulture); }
        }

        internal static string TransmissionCategory
        {
            get { return ResourceManager.GetString("TransmissionCategory", resourceCulture); }
        }

        internal static string TransmissionMode
        {
            get { return ResourceManager.GetString("TransmissionMode", resourceCulture); }
        }

        internal static string TransmissionModeCoS
        {
            get { return ResourceManager.GetString("TransmissionModeCoS", resourceCulture); }
        }

        internal static string TransmissionModeCyclic
        {
            get { return ResourceManager.GetString("TransmissionModeCyclic", resourceCulture); }
        }

        internal static string TransmissionModeDescription
        {
            get { return ResourceManager.GetString("TransmissionModeDescription", resourceCulture); }
        }

        internal static string TransmissionModeOnRequest
        {
            get { return ResourceManager.GetString("TransmissionModeOnRequest", resourceCulture); }
        }

        internal static string TransmissionModeTriggered
        {
            get { return ResourceManager.GetString("TransmissionModeTriggered", resourceCulture); }
        }

        internal static string UninstallDatabaseMessage
        {
            get { return ResourceManager.GetString("UninstallDatabaseMessage", resourceCulture); }
        }

        internal static string Unit
        {
            get { return ResourceManager.GetString("Unit", resourceCulture); }
        }

        internal static string UnitDescription
        {
            get { return ResourceManager.GetString("UnitDescription", resourceCulture); }
        }

        internal static string Unsigned
        {
            get { return ResourceManager.GetString("Unsigned", resourceCulture); }
        }

        internal static string WarningOutOfPGRange
        {
            get { return ResourceManager.GetString("WarningOutOfPGRange", resourceCulture); }
        }

        internal static string WarningSignalsOverlap
        {
            get { return ResourceManager.GetString("WarningSignalsOverlap", resourceCulture); }
        }
    }
}
