#define CODE_ANALYSIS

using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Strongly typed resource class for looking up localized strings and images.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    internal class Strings
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("PELTELOR.ElreVia.DeviceEditorCANbus.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        private static string GetString(string name)
        {
            return ResourceManager.GetString(name, resourceCulture);
        }

        private static Bitmap GetBitmap(string name)
        {
            return (Bitmap)ResourceManager.GetObject(name, resourceCulture);
        }

        private static Icon GetIcon(string name)
        {
            return (Icon)ResourceManager.GetObject(name, resourceCulture);
        }

        internal static Bitmap _109_AllAnnotations_Info_24x24_72 { get { return GetBitmap("_109_AllAnnotations_Info_24x24_72"); } }
        internal static string Active { get { return GetString("Active"); } }
        internal static Bitmap Add { get { return GetBitmap("Add"); } }
        internal static Bitmap Annotate_info { get { return GetBitmap("Annotate_info"); } }
        internal static string AreYouSure { get { return GetString("AreYouSure"); } }
        internal static string BusAddressString_CANopen { get { return GetString("BusAddressString_CANopen"); } }
        internal static string BusEditorPageName { get { return GetString("BusEditorPageName"); } }
        internal static Bitmap CAN { get { return GetBitmap("CAN"); } }
        internal static string CANManagerEditorPageName { get { return GetString("CANManagerEditorPageName"); } }
        internal static string CANopenConfigDowngrade { get { return GetString("CANopenConfigDowngrade"); } }
        internal static string CANopenConfigUpgrade { get { return GetString("CANopenConfigUpgrade"); } }
        internal static string ChangesUndone { get { return GetString("ChangesUndone"); } }
        internal static string CheckboxResetSubIndex { get { return GetString("CheckboxResetSubIndex"); } }
        internal static Icon CheckError { get { return GetIcon("CheckError"); } }
        internal static Icon CheckOK { get { return GetIcon("CheckOK"); } }
        internal static Icon CheckWarning { get { return GetIcon("CheckWarning"); } }
        internal static string COBID1Tooltip { get { return GetString("COBID1Tooltip"); } }
        internal static string COBID2Tooltip { get { return GetString("COBID2Tooltip"); } }
        internal static string ConfigCRCMismatch { get { return GetString("ConfigCRCMismatch"); } }
        internal static string ConfigCRCOK { get { return GetString("ConfigCRCOK"); } }
        internal static string ConfigurationOK { get { return GetString("ConfigurationOK"); } }
        internal static string ConversionFailed { get { return GetString("ConversionFailed"); } }
        internal static string ConvertingConfig { get { return GetString("ConvertingConfig"); } }
        internal static string CRCMismatch { get { return GetString("CRCMismatch"); } }
        internal static string CRCOK { get { return GetString("CRCOK"); } }
        internal static string CRCWarning { get { return GetString("CRCWarning"); } }
        internal static string DataObjectNotSet { get { return GetString("DataObjectNotSet"); } }
        internal static Bitmap Delete { get { return GetBitmap("Delete"); } }
        internal static string DeletePDO { get { return GetString("DeletePDO"); } }
        internal static string DeleteSDO { get { return GetString("DeleteSDO"); } }
        internal static string DeviceNotFound { get { return GetString("DeviceNotFound"); } }
        internal static string Devices { get { return GetString("Devices"); } }
        internal static string DowngradeWarning3500 { get { return GetString("DowngradeWarning3500"); } }
        internal static Bitmap Edit { get { return GetBitmap("Edit"); } }
        internal static string EDSFileNotFound { get { return GetString("EDSFileNotFound"); } }
        internal static Icon Enabled { get { return GetIcon("Enabled"); } }
        internal static string Error_AddingDeviceToRepository { get { return GetString("Error_AddingDeviceToRepository"); } }
        internal static string Error_Autoconfig { get { return GetString("Error_Autoconfig"); } }
        internal static string Error_BooleanProcessChannelsNotSupported { get { return GetString("Error_BooleanProcessChannelsNotSupported"); } }
        internal static string Error_ConnectRequest { get { return GetString("Error_ConnectRequest"); } }
        internal static string Error_DCFBaudrateWrong { get { return GetString("Error_DCFBaudrateWrong"); } }
        internal static string Error_DisconnectRequest { get { return GetString("Error_DisconnectRequest"); } }
        internal static string Error_FDT_Blocked { get { return GetString("Error_FDT_Blocked"); } }
        internal static string Error_FDT_Busy { get { return GetString("Error_FDT_Busy"); } }
        internal static string Error_InvalidName { get { return GetString("Error_InvalidName"); } }
        internal static string Error_MappingDoesNotFit { get { return GetString("Error_MappingDoesNotFit"); } }
        internal static string Error_MissingDevdesc { get { return GetString("Error_MissingDevdesc"); } }
        internal static string Error_MissingEds { get { return GetString("Error_MissingEds"); } }
        internal static string Error_NoConnection { get { return GetString("Error_NoConnection"); } }
        internal static string Error_NoLicense { get { return GetString("Error_NoLicense"); } }
        internal static string Error_Plugin_Missing { get { return GetString("Error_Plugin_Missing"); } }
        internal static string Error_SDOError { get { return GetString("Error_SDOError"); } }
        internal static string Error_SDOErrorTimeout { get { return GetString("Error_SDOErrorTimeout"); } }
        internal static string Error_SDOWrite_OK { get { return GetString("Error_SDOWrite_OK"); } }
        internal static string Error_SRDOTimingError { get { return GetString("Error_SRDOTimingError"); } }
        internal static string Error_TIMEIntervall { get { return GetString("Error_TIMEIntervall"); } }
        internal static string Error_Unkown_service { get { return GetString("Error_Unkown_service"); } }
        internal static string Error_UpdatingCobIdInDtm { get { return GetString("Error_UpdatingCobIdInDtm"); } }
        internal static string Error_Value { get { return GetString("Error_Value"); } }
        internal static string ErrorBaudrateNotSupported { get { return GetString("ErrorBaudrateNotSupported"); } }
        internal static string ErrorCobIDOutsideRange { get { return GetString("ErrorCobIDOutsideRange"); } }
        internal static string ErrorDeviceCRCMismatch { get { return GetString("ErrorDeviceCRCMismatch"); } }
        internal static string ErrorDoubleCobID { get { return GetString("ErrorDoubleCobID"); } }
        internal static string ErrorHeartbeatConsumerTiming { get { return GetString("ErrorHeartbeatConsumerTiming"); } }
        internal static string ErrorHeartbeatTiming { get { return GetString("ErrorHeartbeatTiming"); } }
        internal static string ErrorInvalidMappingSize { get { return GetString("ErrorInvalidMappingSize"); } }
        internal static string ErrorInvalidValue { get { return GetString("ErrorInvalidValue"); } }
        internal static string ErrorMultipleSyncProducer { get { return GetString("ErrorMultipleSyncProducer"); } }
        internal static string ErrorNodeGuardingTiming { get { return GetString("ErrorNodeGuardingTiming"); } }
        internal static string ErrorNodeIdDouble { get { return GetString("ErrorNodeIdDouble"); } }
        internal static string ErrorNoHeartbeatProducer { get { return GetString("ErrorNoHeartbeatProducer"); } }
        internal static string ErrorOnlineServicesNotPossibleDtmIsOnline { get { return GetString("ErrorOnlineServicesNotPossibleDtmIsOnline"); } }
        internal static string ErrorOnlineServicesNotPossibleNoExpertMode { get { return GetString("ErrorOnlineServicesNotPossibleNoExpertMode"); } }
        internal static string ErrorPdoCobIDOutsideRange { get { return GetString("ErrorPdoCobIDOutsideRange"); } }
        internal static string ErrorReadingParams { get { return GetString("ErrorReadingParams"); } }
        internal static string ErrorRefreshTimeBusCycle { get { return GetString("ErrorRefreshTimeBusCycle"); } }
        internal static string Errors { get { return GetString("Errors"); } }
        internal static string ErrorSavingParams { get { return GetString("ErrorSavingParams"); } }
        internal static string ErrorSCTBusCycle { get { return GetString("ErrorSCTBusCycle"); } }
        internal static string ErrorSCTRefreshTimeMismatch { get { return GetString("ErrorSCTRefreshTimeMismatch"); } }
        internal static string ErrorSDOChannelDoubleID { get { return GetString("ErrorSDOChannelDoubleID"); } }
        internal static string ErrorSdoWriteWithZeroBytes { get { return GetString("ErrorSdoWriteWithZeroBytes"); } }
        internal static string ErrorSelfReferencingConsumer { get { return GetString("ErrorSelfReferencingConsumer"); } }
        internal static string ErrorSRDOCobIDOutsideRange { get { return GetString("ErrorSRDOCobIDOutsideRange"); } }
        internal static string ErrorSRVTSCTMismatch { get { return GetString("ErrorSRVTSCTMismatch"); } }
        internal static string ErrorSyncTiming { get { return GetString("ErrorSyncTiming"); } }
        internal static string ErrorTiming { get { return GetString("ErrorTiming"); } }
        internal static string FixTimings { get { return GetString("FixTimings"); } }
        internal static string GivenByDeviceSetting { get { return GetString("GivenByDeviceSetting"); } }
        internal static string Heartbeat_Enable { get { return GetString("Heartbeat_Enable"); } }
        internal static string Heartbeat_NodeID { get { return GetString("Heartbeat_NodeID"); } }
        internal static string Heartbeat_Time { get { return GetString("Heartbeat_Time"); } }
        internal static string HeartbeatConsumingBtnName { get { return GetString("HeartbeatConsumingBtnName"); } }
        internal static string HeartbeatProducerNodeID { get { return GetString("HeartbeatProducerNodeID"); } }
        internal static string IgnoreMismatchEnabled { get { return GetString("IgnoreMismatchEnabled"); } }
        internal static string InfoAutoErrorSolving { get { return GetString("InfoAutoErrorSolving"); } }
        internal static string InvalidCOBIDFormula { get { return GetString("InvalidCOBIDFormula"); } }
        internal static string InvertedDataObject { get { return GetString("InvertedDataObject"); } }
        internal static Bitmap logo { get { return GetBitmap("logo"); } }
        internal static string MaxNumberOfMappingsReached { get { return GetString("MaxNumberOfMappingsReached"); } }
        internal static string MaxNumberOfPdoReached { get { return GetString("MaxNumberOfPdoReached"); } }
        internal static string MaxSizeOfPdoReached { get { return GetString("MaxSizeOfPdoReached"); } }
        internal static string MaxSizeOfSRDOReached { get { return GetString("MaxSizeOfSRDOReached"); } }
        internal static string MetricsDescriptionCANopen { get { return GetString("MetricsDescriptionCANopen"); } }
        internal static string MetricsDescriptionsFieldbus { get { return GetString("MetricsDescriptionsFieldbus"); } }
        internal static string MetricsUnit { get { return GetString("MetricsUnit"); } }
        internal static string ModuleEditorPageName { get { return GetString("ModuleEditorPageName"); } }
        internal static Bitmap MoveDown { get { return GetBitmap("MoveDown"); } }
        internal static Bitmap MoveUp { get { return GetBitmap("MoveUp"); } }
        internal static string No_Gateway { get { return GetString("No_Gateway"); } }
        internal static string NoError { get { return GetString("NoError"); } }
        internal static string NoInverseDataObject { get { return GetString("NoInverseDataObject"); } }
        internal static string NoMappingObjectSet { get { return GetString("NoMappingObjectSet"); } }
        internal static string NoPlainDataObject { get { return GetString("NoPlainDataObject"); } }
        internal static string NoReleasedCANopenStack { get { return GetString("NoReleasedCANopenStack"); } }
        internal static string NoSafetyDatatypes { get { return GetString("NoSafetyDatatypes"); } }
        internal static string NoSupportedConfigVersion { get { return GetString("NoSupportedConfigVersion"); } }
        internal static string NotProcessedByCANopenManager { get { return GetString("NotProcessedByCANopenManager"); } }
        internal static string PDO_ColumnBitLength { get { return GetString("PDO_ColumnBitLength"); } }
        internal static string PDO_ColumnName { get { return GetString("PDO_ColumnName"); } }
        internal static string PDO_ColumnObject { get { return GetString("PDO_ColumnObject"); } }
        internal static string PDONotMappable { get { return GetString("PDONotMappable"); } }
        internal static string PDOToolTip { get { return GetString("PDOToolTip"); } }
        internal static string PlainDataObject { get { return GetString("PlainDataObject"); } }
        internal static string PrepareConversion { get { return GetString("PrepareConversion"); } }
        internal static string ProcessedByCANopenManager { get { return GetString("ProcessedByCANopenManager"); } }
        internal static string ReadonlyInEDS { get { return GetString("ReadonlyInEDS"); } }
        internal static string ReallyDeleteQuestion { get { return GetString("ReallyDeleteQuestion"); } }
        internal static string RedundancyNodeId { get { return GetString("RedundancyNodeId"); } }
        internal static string RefreshTimeRxInputHint { get { return GetString("RefreshTimeRxInputHint"); } }
        internal static string RefreshTimeTooltip { get { return GetString("RefreshTimeTooltip"); } }
        internal static string RemoteDeviceCRCPageName { get { return GetString("RemoteDeviceCRCPageName"); } }
        internal static string RemoteDeviceEditorPageName { get { return GetString("RemoteDeviceEditorPageName"); } }
        internal static string RemoteDevicePDOPageName { get { return GetString("RemoteDevicePDOPageName"); } }
        internal static string RemoteDevicePDOReceivePageName { get { return GetString("RemoteDevicePDOReceivePageName"); } }
        internal static string RemoteDevicePDOSendPageName { get { return GetString("RemoteDevicePDOSendPageName"); } }
        internal static string RemoteDeviceSDOPageName { get { return GetString("RemoteDeviceSDOPageName"); } }
        internal static string RemoteDeviceSRDOPageName { get { return GetString("RemoteDeviceSRDOPageName"); } }
        internal static string ResetSubTooltip1 { get { return GetString("ResetSubTooltip1"); } }
        internal static string ResetSubTooltip2 { get { return GetString("ResetSubTooltip2"); } }
        internal static string ResetSubTooltip3 { get { return GetString("ResetSubTooltip3"); } }
        internal static string ResetSubTooltipDefault { get { return GetString("ResetSubTooltipDefault"); } }
        internal static string RevertingChanges { get { return GetString("RevertingChanges"); } }
        internal static Icon safety { get { return GetIcon("safety"); } }
        internal static string SCTTooltip { get { return GetString("SCTTooltip"); } }
        internal static string SCTTxInputHint { get { return GetString("SCTTxInputHint"); } }
        internal static string SDOChannel { get { return GetString("SDOChannel"); } }
        internal static string SDOChannel_Channel { get { return GetString("SDOChannel_Channel"); } }
        internal static string SDOChannel_ClientCOBID { get { return GetString("SDOChannel_ClientCOBID"); } }
        internal static string SDOChannel_Enable { get { return GetString("SDOChannel_Enable"); } }
        internal static string SDOChannel_NodeID { get { return GetString("SDOChannel_NodeID"); } }
        internal static string SDOChannel_ServerCOBID { get { return GetString("SDOChannel_ServerCOBID"); } }
        internal static string SDOChannelBtnName { get { return GetString("SDOChannelBtnName"); } }
        internal static string SizeMismatchBetweenSRDOMappingAndObject { get { return GetString("SizeMismatchBetweenSRDOMappingAndObject"); } }
        internal static string SRDO_ColumnBitLength { get { return GetString("SRDO_ColumnBitLength"); } }
        internal static string SRDO_ColumnInverseObject { get { return GetString("SRDO_ColumnInverseObject"); } }
        internal static string SRDO_ColumnName { get { return GetString("SRDO_ColumnName"); } }
        internal static string SRDO_ColumnObject { get { return GetString("SRDO_ColumnObject"); } }
        internal static string SRDOMappingDatatypeMismatch { get { return GetString("SRDOMappingDatatypeMismatch"); } }
        internal static string SRDOMappingLengthMismatch { get { return GetString("SRDOMappingLengthMismatch"); } }
        internal static string SRDOMappingReadOnly { get { return GetString("SRDOMappingReadOnly"); } }
        internal static string SRDOMappingSameObjects { get { return GetString("SRDOMappingSameObjects"); } }
        internal static string SRDOMappingTooLarge { get { return GetString("SRDOMappingTooLarge"); } }
        internal static string SRDOToolTip { get { return GetString("SRDOToolTip"); } }
        internal static string SRVTTooltip { get { return GetString("SRVTTooltip"); } }
        internal static string StackAndConfigVersionNotCompatible { get { return GetString("StackAndConfigVersionNotCompatible"); } }
        internal static string ToolTipRPDOProcessByManager { get { return GetString("ToolTipRPDOProcessByManager"); } }
        internal static string ToolTipTPDOProcessByManager { get { return GetString("ToolTipTPDOProcessByManager"); } }
        internal static string TransmissionType_CyclicSynchronous { get { return GetString("TransmissionType_CyclicSynchronous"); } }
        internal static string TransmissionType0 { get { return GetString("TransmissionType0"); } }
        internal static string TransmissionType1_240 { get { return GetString("TransmissionType1_240"); } }
        internal static string TransmissionType252 { get { return GetString("TransmissionType252"); } }
        internal static string TransmissionType253 { get { return GetString("TransmissionType253"); } }
        internal static string TransmissionType254 { get { return GetString("TransmissionType254"); } }
        internal static string TransmissionType255 { get { return GetString("TransmissionType255"); } }
        internal static string TreetableColumnAbort { get { return GetString("TreetableColumnAbort"); } }
        internal static string TreetableColumnAccessType { get { return GetString("TreetableColumnAccessType"); } }
        internal static string TreetableColumnBitLength { get { return GetString("TreetableColumnBitLength"); } }
        internal static string TreetableColumnComment { get { return GetString("TreetableColumnComment"); } }
        internal static string TreetableColumnCRC { get { return GetString("TreetableColumnCRC"); } }
        internal static string TreetableColumnDefault { get { return GetString("TreetableColumnDefault"); } }
        internal static string TreetableColumnDevicename { get { return GetString("TreetableColumnDevicename"); } }
        internal static string TreetableColumnFormula { get { return GetString("TreetableColumnFormula"); } }
        internal static string TreetableColumnIgnoreMismatch { get { return GetString("TreetableColumnIgnoreMismatch"); } }
        internal static string TreetableColumnIndexSubIndex { get { return GetString("TreetableColumnIndexSubIndex"); } }
        internal static string TreetableColumnJump { get { return GetString("TreetableColumnJump"); } }
        internal static string TreetableColumnLine { get { return GetString("TreetableColumnLine"); } }
        internal static string TreetableColumnName { get { return GetString("TreetableColumnName"); } }
        internal static string TreetableColumnNextLine { get { return GetString("TreetableColumnNextLine"); } }
        internal static string TreetableColumnNodeId { get { return GetString("TreetableColumnNodeId"); } }
        internal static string TreetableColumnObject { get { return GetString("TreetableColumnObject"); } }
        internal static string TreetableColumnRevision { get { return GetString("TreetableColumnRevision"); } }
        internal static string TreetableColumnSubIndex { get { return GetString("TreetableColumnSubIndex"); } }
        internal static string TreetableColumnSuggestion { get { return GetString("TreetableColumnSuggestion"); } }
        internal static string TreetableColumnType { get { return GetString("TreetableColumnType"); } }
        internal static string TreetableColumnValidationResult { get { return GetString("TreetableColumnValidationResult"); } }
        internal static string TreetableColumnValue { get { return GetString("TreetableColumnValue"); } }
        internal static string TreetableColumnWrongCobId { get { return GetString("TreetableColumnWrongCobId"); } }
        internal static string UnknownConfigVersion { get { return GetString("UnknownConfigVersion"); } }
        internal static string UnknownDevice { get { return GetString("UnknownDevice"); } }
        internal static string UnsupportedDatatype { get { return GetString("UnsupportedDatatype"); } }
        internal static string UpdateQueryDifferentIDs { get { return GetString("UpdateQueryDifferentIDs"); } }
        internal static string UpdateQueryKeepSettings { get { return GetString("UpdateQueryKeepSettings"); } }
        internal static string UpdateStorageFormat { get { return GetString("UpdateStorageFormat"); } }
        internal static string UseCurrentSetting { get { return GetString("UseCurrentSetting"); } }
        internal static string WarningPdoEventTime { get { return GetString("WarningPdoEventTime"); } }
        internal static string WarningRedundancyHeartbeatTiming { get { return GetString("WarningRedundancyHeartbeatTiming"); } }
        internal static string WarningRedundancyNoHeartbeat { get { return GetString("WarningRedundancyNoHeartbeat"); } }
    }
}
