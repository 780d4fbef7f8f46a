/*
 * Declares the contracts and name tables shared by the PROFIBUS editor. They cover an editor page
 * that adds reload, save and parameter-update calls to the general page interfaces, and a factory
 * that creates user-parameter providers and containers and exposes a page helper. They also cover
 * the container and provider contracts, a parameter source, a GSD parse error code list and string
 * constants for GSD keywords. Most constant values are the member name in lower case, but not all.
 * ORDER_NUMBER is "ordernumber", and MAXTSDR_9_6 is "maxtsdr_9.6" with a dot. Ordinal string
 * comparison against these constants only matches text that is already lower case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>Sammlung der DP-Editorseite</summary>
    internal interface IDPEditorPage :
        IEditorPage,
        IEditorPageAppearance,
        IEditorPageAppearance2,
        IEditorPageAppearance3
    {
        /// <summary>Aktualisiert die Anzeige von Diagnoseinfo. Hilfsfunktion.</summary>
        void Reload();
        /// <summary>Sichert alle Werte zwischen.</summary>
        /// <param name="bCommit">delayed, z.B. Zwischenablage</param>
        void Save(bool bCommit);

        /// <summary>Aktualisiert Parameter und DataElements in der Map.</summary>
        void UpdateParameter(IParameter parameter, IDataElement dataelement, string[] path);
    }

    /// <summary>Gemeinsames Interface für Anwenderparameterdaten</summary>
    internal interface IUsrPrmFactory
    {
        /// <summary>Factory für Provider</summary>
        IExtUsrPrmDataProvider CreateProvider(bool bToModify);

        /// <summary>Factory für Container</summary>
        IUsrPrmContainer CreateContainer(bool bToModify);

        /// <summary>siehe <see cref="DPEditorPageHelper"/></summary>
        DPEditorPageHelper Helper { get; }
    }
    /// <summary>
    /// Container Pattern for external user parameter data
    /// </summary>
    internal interface IUsrPrmContainer
    {
        /// <summary>
        /// The whole user parameter block as one byte array. The container offers no per-byte
        /// access, so every change to the block goes through this property.
        /// </summary>
        byte[] DataImage { get; set; }
        /// <summary>
        /// Puts the container back to defaults. The default content is decided by the
        /// implementation, not by this contract, and IUsrPrmFactory.CreateContainer is the way to
        /// obtain a container.
        /// </summary>
        void SetToDefault();
        /// <summary>
        /// A read-write flag stored beside DataImage. This contract sets no rule for how the flag
        /// relates to the image.
        /// </summary>
        bool Symbolic { get; set; }
    }

    /// <summary>
    /// Provider for external user parameter data list
    /// </summary>
    internal interface IExtUsrPrmDataProvider
    {
        /// <summary>
        /// A separate yes/no answer, so callers can test the provider without enumerating Data or
        /// DataRef.
        /// </summary>
        bool HasData { get; }
        /// <summary>
        /// This is a non-generic IList, so its elements come back as object and the caller must
        /// cast them. The contract does not fix the element type.
        /// </summary>
        IList DataRef { get; }
        /// <summary>
        /// Maps a 16-bit number to one ExtUserPrmData entry. As a Dictionary it holds each key at
        /// most once, so two entries with the same number cannot both be stored.
        /// </summary>
        Dictionary<UInt16, ExtUserPrmData> Data { get; }
        /// <summary>
        /// The reference number is a UInt16, the same type as the keys of Data. What comes back for
        /// a number that is not present is left to the implementation.
        /// </summary>
        PrmText GetPrmText(UInt16 usReferenceNumber);
        /// <summary>
        /// The span is given as a start offset and a size, both 64-bit. The contract fixes no unit
        /// and no bounds, and does not say what happens for negative or zero sizes.
        /// </summary>
        bool RangeIsPublic(long lOffset, long lSize);
    }

    /// <summary>
    /// A single-method source of an IParameter. Like the factory methods of IUsrPrmFactory, it
    /// takes a bToModify flag, and implementations may return different objects depending on it.
    /// </summary>
    internal interface IParameterProvider
    {
        IParameter GetParameter(bool bToModify);
    }

    /// <summary>
    /// No member has an explicit value, so the values run consecutively from 0 to 14 across the 15
    /// members, with UNKNOWN_KEYWORD_SN as 14. Inserting a member in the middle shifts every later
    /// value, which matters wherever these numbers are stored or compared.
    /// </summary>
    public enum GsdErrorID
    {
        /// <summary>
        /// NO_ERROR is 0, so it is also the value of a GsdErrorID that has never been assigned.
        /// </summary>
        NO_ERROR
        , NO_START_DELIM
        , DUPLICATE_DATAREF_N
        , END_OF_BLOCK_SN
        , END_OF_FILE_N
        , END_OF_FILE_NS
        , GSD_LANG_UNKNOWN_S
        , INVALID_LINE_N
        , INVALID_DATAREF
        , INVALID_VALUE_SS
        , INTERNAL_ERROR_NS
        , MISSING_KEYWORD_S
        , NUMBER_EXPECTED_N
        , NUMBER_OUTOFRANGE_N
        , UNKNOWN_KEYWORD_SN
    };

    /// <summary>Gsd parameters.</summary>
    public static class GsdParameterNames
    {
        /// <summary>Prm type</summary>
        public const string PRMTEXT = "prmtext";
        /// <summary>End text type</summary>
        public const string ENDPRMTEXT = "endprmtext";
        /// <summary>User data type</summary>
        public const string EXTUSERPRMDATA = "extuserprmdata";

        /// <summary>GSD file revision</summary>
        public const string GSD_REVISION = "gsd_revision";
        /// <summary>Device Vendor name</summary>
        public const string VENDOR_NAME = "vendor_name";
        /// <summary>Model nam</summary>
        public const string MODEL_NAME = "model_name";
        /// <summary>Revision level</summary>
        public const string REVISION = "revision";
        /// <summary>Revision number</summary>
        public const string REVISION_NUMBER = "revision_number";
        /// <summary>Vendor ident</summary>
        public const string IDENT_NUMBER = "ident_number";
        /// <summary>Protocol ident</summary>
        public const string PROTOCOL_IDENT = "protocol_ident";
        /// <summary>Station type</summary>
        public const string STATION_TYPE = "station_type";
        /// <summary>FMS support</summary>
        public const string FMS_SUPP = "fms_supp";
        /// <summary>Hardware release</summary>
        public const string HARDWARE_RELEASE = "hardware_release";
        /// <summary>Software release</summary>
        public const string SOFTWARE_RELEASE = "software_release";
        /// <summary>Information</summary>
        public const string INFO_TEXT = "info_text";
        /// <summary>TSDR - 9.6KB</summary>
        public const string MAXTSDR_9_6 = "maxtsdr_9.6";
        /// <summary>TSDR 19.2KB</summary>
        public const string MAXTSDR_19_2 = "maxtsdr_19.2";
        /// <summary>TSDR 31.25KB</summary>
        public const string MAXTSDR_31_25 = "maxtsdr_31.25";
        /// <summary>TSDR 45.45KB</summary>
        public const string MAXTSDR_45_45 = "maxtsdr_45.45";
        /// <summary>TSDR 93.75KB</summary>
        public const string MAXTSDR_93_75 = "maxtsdr_93.75";
        /// <summary>TSDR 187.5KB</summary>
        public const string MAXTSDR_187_5 = "maxtsdr_187.5";
        /// <summary>TSDR 500KB</summary>
        public const string MAXTSDR_500 = "maxtsdr_500";
        /// <summary>TSDR 1.5M</summary>
        public const string MAXTSDR_1_5M = "maxtsdr_1.5m";
        /// <summary>TSDR 3M</summary>
        public const string MAXTSDR_3M = "maxtsdr_3m";
        /// <summary>TSDR 6M</summary>
        public const string MAXTSDR_6M = "maxtsdr_6m";
        /// <summary>TSDR 12M</summary>
        public const string MAXTSDR_12M = "maxtsdr_12m";
        /// <summary>Redundancy</summary>
        public const string REDUNDANCY = "redundancy";
        /// <summary>Repeater</summary>
        public const string REPEATER_CTRL_SIG = "repeater_ctrl_sig";

        /// <summary>Implementation type</summary>
        public const string IMPLEMENTATION_TYPE = "implementation_type";

        /// <summary>Bitmap device</summary>
        public const string BITMAP_DEVICE = "bitmap_device";
        /// <summary>Bitmap diag</summary>
        public const string BITMAP_DIAG = "bitmap_diag";
        /// <summary>Bitmap SF</summary>
        public const string BITMAP_SF = "bitmap_sf";

        /// <summary>Order number</summary>
        public const string ORDER_NUMBER = "ordernumber";

        /// <summary>Freeze Mode</summary>
        public const string MASTER_FREEZE_MODE_SUPP = "master_freeze_mode_supp";
        /// <summary>Sync Mode</summary>
        public const string MASTER_SYNC_MODE_SUPP = "master_sync_mode_supp";
        /// <summary>Fail Safe</summary>
        public const string MASTER_FAIL_SAFE_SUPP = "master_fail_safe_supp";
        /// <summary>Download support</summary>
        public const string DOWNLOAD_SUPP = "download_supp";
        /// <summary>Upload support</summary>
        public const string UPLOAD_SUPP = "upload_supp";
        /// <summary>Act param brct</summary>
        public const string ACT_PARA_BRCT_SUPP = "act_para_brct_supp";
        /// <summary>Act param</summary>
        public const string ACT_PARAM_SUPP = "act_param_supp";
        /// <summary>MaxMPS len</summary>
        public const string MAX_MPS_LENGTH = "max_mps_length";
        /// <summary>Max Lsdu MM</summary>
        public const string MAX_LSDU_MM = "max_lsdu_mm";
        /// <summary>Max Lsdu MS</summary>
        public const string MAX_LSDU_MS = "max_lsdu_ms";
        /// <summary>Timeout</summary>
        public const string MIN_POLL_TIMEOUT = "min_poll_timeout";
        /// <summary>Las len</summary>
        public const string LAS_LEN = "las_len";
        /// <summary>Max slaves supported</summary>
        public const string MAX_SLAVES_SUPP = "max_slaves_supp";
        /// <summary>Max input len</summary>
        public const string MAX_MASTER_INPUT_LEN = "max_master_input_len";
        /// <summary>Max output len</summary>
        public const string MAX_MASTER_OUTPUT_LEN = "max_master_output_len";
        /// <summary>Max data len</summary>
        public const string MAX_MASTER_DATA_LEN = "max_master_data_len";
        /// <summary>DPV1 support</summary>
        public const string DPV1_MASTER = "dpv1_master";
        /// <summary>Conformance class</summary>
        public const string DPV1_CONFORMANCE_CLASS = "dpv1_conformance_class";
        /// <summary>Read/Write</summary>
        public const string C1_MASTER_READ_WRITE_SUPP = "c1_master_read_write_supp";
        /// <summary>Alarms</summary>
        public const string MASTER_DPV1_ALARM_SUPP = "master_dpv1_alarm_supp";
        /// <summary>DiagAlarm</summary>
        public const string MASTER_DIAGNOSTIC_ALARM_SUPP = "master_diagnostic_alarm_supp";
        /// <summary>ProcessAlarm</summary>
        public const string MASTER_PROCESS_ALARM_SUPP = "master_process_alarm_supp";
        /// <summary>PullPlug</summary>
        public const string MASTER_PULL_PLUG_ALARM_SUPP = "master_pull_plug_alarm_supp";
        /// <summary>Status</summary>
        public const string MASTER_STATUS_ALARM_SUPP = "master_status_alarm_supp";
        /// <summary>Update</summary>
        public const string MASTER_UPDATE_ALARM_SUPP = "master_update_alarm_supp";
        /// <summary>Manu specific</summary>
        public const string MASTER_MANUFACTURER_SPECIFIC_ALARM_SUPP = "master_manufacturer_specific_alarm_supp";
        /// <summary>ExtraAlarmSap</summary>
        public const string MASTER_EXTRA_ALARM_SAP_SUPP = "master_extra_alarm_sap_supp";
        /// <summary>Sequence mode</summary>
        public const string MASTER_ALARM_SEQUENCE_MODE = "master_alarm_sequence_mode";
        /// <summary><see cref="ALARM_TYPE_MODE_SUPP"/></summary>
        public const string MASTER_ALARM_TYPE_MODE_SUPP = "master_alarm_type_mode_supp";
        /// <summary>X_PrmSap</summary>
        public const string X_MASTER_PRM_SAP_SUPP = "x_master_prm_sap_supp";
        /// <summary>DXB master</summary>
        public const string DXB_MASTER_SUPP = "dxb_master_supp";
        /// <summary>IsochronMode</summary>
        public const string ISOCHRON_MODE_SYNCHRONISED = "isochron_mode_synchronised";
        /// <summary>Freeze</summary>
        public const string FREEZE_MODE_SUPP = "freeze_mode_supp";
        /// <summary>Sync</summary>
        public const string SYNC_MODE_SUPP = "sync_mode_supp";
        /// <summary>Auto baud</summary>
        public const string AUTO_BAUD_SUPP = "auto_baud_supp";
        /// <summary>Set addr</summary>
        public const string SET_SLAVE_ADD_SUPP = "set_slave_add_supp";

        /// <summary>8-bit value</summary>
        public const string UNSIGNED8 = "unsigned8";
        /// <summary>16-bit value</summary>
        public const string UNSIGNED16 = "unsigned16";
        /// <summary>32-bit value</summary>
        public const string UNSIGNED32 = "unsigned32";
        /// <summary>8-bit value</summary>
        public const string SIGNED8 = "signed8";
        /// <summary>16-bit value</summary>
        public const string SIGNED16 = "signed16";
        /// <summary>32-bit value</summary>
        public const string SIGNED32 = "signed32";

        /// <summary>Bit</summary>
        public const string BIT = "bit";
        /// <summary>Bit area</summary>
        public const string BITAREA = "bitarea";

        /// <summary>User Prm Data</summary>
        public const string USER_PRM_DATA_LEN = "user_prm_data_len";
        /// <summary>data</summary>
        public const string USER_PRM_DATA = "user_prm_data";

        /// <summary>Slave interval</summary>
        public const string MIN_SLAVE_INTERVALL = "min_slave_intervall";
        /// <summary>Modular slave</summary>
        public const string MODULAR_STATION = "modular_station";
        /// <summary>max modules</summary>
        public const string MAX_MODULE = "max_module";
        /// <summary>Input len</summary>
        public const string MAX_INPUT_LEN = "max_input_len";
        /// <summary>Output len</summary>
        public const string MAX_OUTPUT_LEN = "max_output_len";
        /// <summary>Data len</summary>
        public const string MAX_DATA_LEN = "max_data_len";
        /// <summary>Fail save</summary>
        public const string FAIL_SAFE = "fail_safe";
        /// <summary>Fail save at init</summary>
        public const string FAIL_SAFE_REQUIRED = "fail_safe_required";
        /// <summary>Update delay</summary>
        public const string DIAG_UPDATE_DELAY = "diag_update_delay";
        /// <summary>Diag len</summary>
        public const string MAX_DIAG_DATA_LEN = "max_diag_data_len";
        /// <summary>Module offset</summary>
        public const string MODUL_OFFSET = "modul_offset";
        /// <summary>User Prm len</summary>
        public const string MAX_USER_PRM_DATA_LEN = "max_user_prm_data_len";
        /// <summary>Slave family</summary>
        public const string SLAVE_FAMILY = "slave_family";
        /// <summary>PrmBlock support</summary>
        public const string PRM_BLOCK_STRUCTURE_SUPP = "prm_block_structure_supp";
        /// <summary>PrmBlock required</summary>
        public const string PRM_BLOCK_STRUCTURE_REQ = "prm_block_structure_req";
        /// <summary>Joker support</summary>
        public const string JOKERBLOCK_SUPP = "jokerblock_supp";
        /// <summary>Joker type</summary>
        public const string JOKERBLOCK_TYPE = "jokerblock_type";
        /// <summary>PrmCmd</summary>
        public const string PRMCMD_SUPP = "prmcmd_supp";
        /// <summary>Switchover</summary>
        public const string SLAVE_MAX_SWITCH_OVER_TIME = "slave_max_switch_over_time";
        /// <summary>Redundanz</summary>
        public const string SLAVE_REDUNDANCY_SUPP = "slave_redundancy_supp";
        /// <summary>Ident maintenance</summary>
        public const string IDENT_MAINTENANCE_SUPP = "ident_maintenance_supp";
        /// <summary>Time</summary>
        public const string TIME_SYNC_SUPP = "time_sync_supp";
        /// <summary>DP</summary>
        public const string DPV1_SLAVE = "dpv1_slave";
        /// <summary>C1 support</summary>
        public const string C1_READ_WRITE_SUPP = "c1_read_write_supp";
        /// <summary>C2 support</summary>
        public const string C2_READ_WRITE_SUPP = "c2_read_write_supp";
        /// <summary>C1 length</summary>
        public const string C1_MAX_DATA_LEN = "c1_max_data_len";
        /// <summary>C2 length</summary>
        public const string C2_MAX_DATA_LEN = "c2_max_data_len";
        /// <summary>C1 TMO</summary>
        public const string C1_RESPONSE_TIMEOUT = "c1_response_timeout";
        /// <summary>C2 TMO</summary>
        public const string C2_RESPONSE_TIMEOUT = "c2_response_timeout";
        /// <summary>C1 used</summary>
        public const string C1_READ_WRITE_REQUIRED = "c1_read_write_required";
        /// <summary>C2 used</summary>
        public const string C2_READ_WRITE_REQUIRED = "c2_read_write_required";
        /// <summary>max channels</summary>
        public const string C2_MAX_COUNT_CHANNELS = "c2_max_count_channels";
        /// <summary>Init response</summary>
        public const string MAX_INITIATE_PDU_LENGTH = "max_initiate_pdu_length";
        /// <summary>Extra alarm SAP</summary>
        public const string EXTRA_ALARM_SAP_SUPP = "extra_alarm_sap_supp";
        /// <summary>#Alarms</summary>
        public const string ALARM_SEQUENCE_MODE_COUNT = "alarm_sequence_mode_count";
        /// <summary>Alarm type mode</summary>
        public const string ALARM_TYPE_MODE_SUPP = "alarm_type_mode_supp";
        /// <summary>DPV1 data types</summary>
        public const string DPV1_DATA_TYPES = "dpv1_data_types";
        /// <summary>WdCycle</summary>
        public const string WD_BASE_1MS_SUPP = "wd_base_1ms_supp";
        /// <summary>Mode start</summary>
        public const string CHECK_CFG_MODE = "check_cfg_mode";
        /// <summary>UnitDiag</summary>
        public const string UNIT_DIAG_BIT = "unit_diag_bit";
        /// <summary>NotBit</summary>
        public const string UNIT_DIAG_NOT_BIT = "unit_diag_not_bit";
        /// <summary>UnitDiagHelp</summary>
        public const string UNIT_DIAG_BIT_HELP = "unit_diag_bit_help";
        /// <summary>Help</summary>
        public const string UNIT_DIAG_NOT_BIT_HELP = "unit_diag_not_bit_help";
        /// <summary>UnitDiagArea</summary>
        public const string UNIT_DIAG_AREA = "unit_diag_area";
        /// <summary>BisTo</summary>
        public const string UNIT_DIAG_AREA_END = "unit_diag_area_end";
        /// <summary>Value</summary>
        public const string VALUE = "value";
        /// <summary>Help</summary>
        public const string VALUE_HELP = "value_help";
        /// <summary>ChannelDiag</summary>
        public const string CHANNEL_DIAG = "channel_diag";
        /// <summary>Help</summary>
        public const string CHANNEL_DIAG_HELP = "channel_diag_help";

        #region DPV1 survey
        /// <summary>UnitDiagType</summary>
        public const string UnitDiagType = "unitdiagtype";
        /// <summary>EndUnitDiagType</summary>
        public const string EndUnitDiagType = "endunitdiagtype";
        #endregion
        /// <summary>see DPV1 survey</summary>
        public const string X_UNIT_DIAG_BIT = "x_unit_diag_bit";
        /// <summary>NotBit</summary>
        public const string X_UNIT_DIAG_NOT_BIT = "x_unit_diag_not_bit";
        /// <summary>UnitDiagHelp</summary>
        public const string X_UNIT_DIAG_BIT_HELP = "x_unit_diag_bit_help";
        /// <summary>Help</summary>
        public const string X_UNIT_DIAG_NOT_BIT_HELP = "x_unit_diag_not_bit_help";
        /// <summary>UnitDiagArea</summary>
        public const string X_UNIT_DIAG_AREA = "x_unit_diag_area";
        /// <summary>BisTo</summary>
        public const string X_UNIT_DIAG_AREA_END = "x_unit_diag_area_end";
        /// <summary>Value</summary>
        public const string X_VALUE = "x_value";
        /// <summary>Help</summary>
        public const string X_VALUE_HELP = "x_value_help";

        /// <summary>User Prm data</summary>
        public const string EXT_USER_PRM_DATA_CONST = "ext_user_prm_data_const";
        /// <summary>Indexed user prm data</summary>
        public const string EXT_USER_PRM_DATA_REF = "ext_user_prm_data_ref";
        /// <summary>X_PrmSap</summary>
        public const string X_PRM_SAP_SUPP = "x_prm_sap_supp";
        /// <summary>Max user prm data</summary>
        public const string X_MAX_USER_PRM_DATA_LEN = "x_max_user_prm_data_len";
        /// <summary>Indexed User Prm Data</summary>
        public const string X_EXT_USER_PRM_DATA_REF = "x_ext_user_prm_data_ref";
        /// <summary>User Prm Data</summary>
        public const string X_EXT_USER_PRM_DATA_CONST = "x_ext_user_prm_data_const";
        /// <summary>Prm block struct support</summary>
        public const string X_PRM_BLOCK_STRUCTURE_SUPP = "x_prm_block_structure_supp";

        /// <summary>Modular</summary>
        public const string MODULE = "module";
        /// <summary>Modular</summary>
        public const string SLOTDEFINITION = "slotdefinition";
        /// <summary>Interface name</summary>
        public const string PHYSICAL_INTERFACE = "physical_interface";
        /// <summary>Dir</summary>
        public const string SUBSYS_DIR_INDEX = "subsys_dir_index";
        /// <summary>Isochron</summary>
        public const string ISOCHRON_MODE_SUPP = "isochron_mode_supp";
        /// <summary>Required</summary>
        public const string ISOCHRON_MODE_REQUIRED = "isochron_mode_required";
        /// <summary>Jitter</summary>
        public const string T_PLL_W_MAX = "t_pll_w_max";
        /// <summary>Base</summary>
        public const string TBASE_DP = "tbase_dp";
        /// <summary>DP Cycle</summary>
        public const string TDP_MIN = "tdp_min";
        /// <summary>DP Cycle</summary>
        public const string TDP_MAX = "tdp_max";
        /// <summary>IO base</summary>
        public const string TBASE_IO = "tbase_io";
        /// <summary>Min IO cycle</summary>
        public const string TI_MIN = "ti_min";
        /// <summary>Min IO cycle</summary>
        public const string TO_MIN = "to_min";
        /// <summary>Publisher</summary>
        public const string PUBLISHER_SUPP = "publisher_supp";
        /// <summary>Subscriber</summary>
        public const string SUBSCRIBER_SUPP = "subscriber_supp";
        /// <summary>MaxLinks</summary>
        public const string DXB_MAX_LINK_COUNT = "dxb_max_link_count";
        /// <summary>MaxDataLen</summary>
        public const string DXB_MAX_DATA_LENGTH = "dxb_max_data_length";
        /// <summary>Location</summary>
        public const string DXB_SUBSCRIBERTABLE_BLOCK_LOCATION = "dxb_subscribertable_block_location";

        /// <summary>User data</summary>
        public const string F_EXT_USER_PRM_DATA_CONST = "f_ext_user_prm_data_const";
        /// <summary>User data</summary>
        public const string F_EXT_USER_PRM_DATA_REF = "f_ext_user_prm_data_ref";
        /// <summary>User data</summary>
        public const string EXT_MODULE_PRM_DATA_LEN = "ext_module_prm_data_len";
        /// <summary>User data</summary>
        public const string X_EXT_MODULE_PRM_DATA_LEN = "x_ext_module_prm_data_len";
        /// <summary>Signature</summary>
        public const string F_PARAMDESCCRC = "f_paramdesccrc";
        /// <summary>Signature</summary>
        public const string F_IO_StructureDescCRC = "f_io_structuredesccrc";
        /// <summary>Signature</summary>
        public const string F_IO_StructureDescVersion = "f_io_structuredescversion";
        /// <summary>User data</summary>
        public const string F_EXT_MODULE_PRM_DATA_LEN = "f_ext_module_prm_data_len";

        /// <summary>
        /// These members have no doc comments but follow the usual pattern, for example
        /// DATA_AREA_BEG is "data_area_beg".
        /// </summary>
        public const string DATA_AREA_BEG = "data_area_beg";
        /// <summary>
        /// Carries the module-level counterpart, by name, of SUBSYS_DIR_INDEX above.
        /// </summary>
        public const string SUBSYS_MODULE_DIR_INDEX = "subsys_module_dir_index";
        /// <summary>
        /// These six alarm keywords match by name the six Enable...Alarm bits of DPV1Status2 and
        /// the MASTER_..._ALARM_SUPP keywords above.
        /// </summary>
        public const string DIAGNOSTIC_ALARM = "diagnostic_alarm";
        public const string PROCESS_ALARM = "process_alarm";
        public const string PULL_PLUG_ALARM = "pull_plug_alarm";
        public const string STATUS_ALARM = "status_alarm";
        public const string UPDATE_ALARM = "update_alarm";
        public const string MANUFACTURER_SPECIFIC_ALARM = "manufacturer_specific_alarm";

        /// <summary>Area text when module group</summary>
        public const string AREA_NAME = "area_name";
        /// <summary>Modular: formally linking a module name with an I/O structure ID</summary>
        public const string RELATED_CFG_IDENTIFIER = "related_cfg_identifier";
        /// <summary>IO direction</summary>
        public const string IO_DIRECTION = "io_direction";
        /// <summary>Length</summary>
        public const string LENGTH = "length";
        /// <summary>Consistency</summary>
        public const string CONSISTENCY = "consistency";
        /// <summary>Publisher</summary>
        public const string PUBLISHER_ALLOWED = "publisher_allowed";
        /// <summary>DP Master</summary>
        public const string DP_MASTER_ALLOWED = "dp_master_allowed";
        /// <summary>Data type</summary>
        public const string DATA_TYPE = "data_type";
        /// <summary>Text Ref</summary>
        public const string PRM_TEXT_REF = "prm_text_ref";
        /// <summary>Editable flag</summary>
        public const string CHANGEABLE = "changeable";
        /// <summary>Visible flag</summary>
        public const string VISIBLE = "visible";
        /// <summary>End user type</summary>
        public const string ENDEXTUSERPRMDATA = "endextuserprmdata";
        /// <summary>Joker slot</summary>
        public const string JOKERBLOCK_SLOT = "jokerblock_slot";
        /// <summary>Joker position</summary>
        public const string JOKERBLOCK_LOCATION = "jokerblock_location";
        /// <summary>Text value</summary>
        public const string TEXT = "text";
    }

    /// <summary>Additional Gsd parameters.</summary>
    public static class GsdParameterNamesEx
    {
        /// <summary>Preset indication</summary>
        public const string FIXPRESETMODULES = "fixpresetmodules";
        /// <summary>single module preset</summary>
        public const string PRESET = "preset";
    }

    /// <summary>device file parameters</summary>
    public static class GsdUserDefinitionNames
    {
        /// <summary>i parameter file</summary>
        public const string IPARAMETERFILE = "iparameterfile";
        /// <summary>i parameter version</summary>
        public const string IPARAMETERVERSION = "iparameterversion";
    }
}
