/*
 * Converts a CIP EDS file, read as an INI-style text stream, into one generated device description
 * for each bus type the base converter requests: DeviceNet, EtherNet/IP, or both. Import resets
 * the per-run state and parses the EDS once. For each requested type it builds a CipDevice,
 * refuses modular layouts that type cannot handle, and passes the device to CreateCipTargetDevice,
 * which fills a fresh description builder with data types, identification, icons, a connector and
 * its parameter sets. Accepted results are kept as builder/device pairs; callers read
 * DeviceDescriptionCount, fetch each pair through GetDeviceDescription and read Messages for fatal
 * errors. Icon files produced from embedded EDS icon content go into a static list that CleanUp
 * deletes.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.EdsDeviceDescriptionConverter
{
    /// <summary>
    /// One instance keeps the results of its latest Import until the next Import, ReImport or
    /// handler overload call clears them.
    /// </summary>
    public class CipImporter : IDeviceDescriptionConverter3
    {
        #region Public

        /// <summary>
        /// Section names of the EDS file; within this class only CONNECTIONMANAGER_SECTION is
        /// looked up, to refuse modular EtherNet/IP files that lack it.
        /// </summary>
        public static readonly string FILE_SECTION = "File";
        public static readonly string DEVICECLASSIFICATION_SECTION = "Device Classification";
        public static readonly string PARAMCLASS_SECTION = "ParamClass";
        public static readonly string PARAMS_SECTION = "Params";
        public static readonly string GROUPS_SECTION = "Groups";
        public static readonly string ASSEMBLY_SECTION = "Assembly";
        public static readonly string CONNECTIONMANAGER_SECTION = "Connection Manager";
        public static readonly string DEVICE_SECTION = "Device";
        public static readonly string PORT_SECTION = "Port";
        public static readonly string CAPACITY_SECTION = "Capacity";
        public static readonly string MODULAR_SECTION = "Modular";
        public static readonly string IOINFO_SECTION = "IO_Info";

        #region Moved from DevDesc

        /// <summary>
        /// Each PREFIX_STD_* name is "std:" plus a type name, so PREFIX_STD_INT is "std:INT"; these
        /// strings are the type names that builder calls such as CreateValueType, AddComponent and
        /// AddParameter receive.
        /// </summary>
        private static readonly String PREFIX_STD = "std";
        public static readonly String PREFIX_STD_BIT = PREFIX_STD + ":BIT";
        public static readonly String PREFIX_STD_BOOL = PREFIX_STD + ":BOOL";

        public static readonly String PREFIX_STD_INT = PREFIX_STD + ":INT";
        public static readonly String PREFIX_STD_SINT = PREFIX_STD + ":SINT";
        public static readonly String PREFIX_STD_DINT = PREFIX_STD + ":DINT";

        public static readonly String PREFIX_STD_UDINT = PREFIX_STD + ":UDINT";
        public static readonly String PREFIX_STD_UINT = PREFIX_STD + ":UINT";
        public static readonly String PREFIX_STD_USINT = PREFIX_STD + ":USINT";

        public static readonly String PREFIX_STD_BYTE = PREFIX_STD + ":BYTE";
        public static readonly String PREFIX_STD_WORD = PREFIX_STD + ":WORD";
        public static readonly String PREFIX_STD_DWORD = PREFIX_STD + ":DWORD";
        public static readonly String PREFIX_STD_LWORD = PREFIX_STD + ":LWORD";

        /// <summary>
        /// The sized string variants keep the length in parentheses, e.g. PREFIX_STD_STRING255 is
        /// "std:STRING(255)", the type CreateHostParameterSet uses for the diagnostic text
        /// parameter.
        /// </summary>
        public static readonly String PREFIX_STD_STRING = PREFIX_STD + ":STRING";
        public static readonly String PREFIX_STD_STRING10 = PREFIX_STD + ":STRING(10)";
        public static readonly String PREFIX_STD_STRING255 = PREFIX_STD + ":STRING(255)";

        public static readonly String PREFIX_STD_REAL = PREFIX_STD + ":REAL";
        public static readonly String PREFIX_STD_LREAL = PREFIX_STD + ":LREAL";

        /// <summary>
        /// "std:__XWORD" is the type of the parameter with ID 1 that CreateHostParameterSet adds
        /// first on the connector.
        /// </summary>
        public static readonly String PREFIX_STD_XWORD = PREFIX_STD + ":__XWORD";

        public static readonly String INTERFACE_ETHERNETIP = "EthernetIP";

        /// <summary>
        /// CreateCipTargetDevice sets PREFIX_LOCAL as the string and file namespace and
        /// PREFIX_LOCAL_TYPES as the type namespace; PREFIX_LOCAL is also passed to every
        /// AddFileRef call in this class.
        /// </summary>
        public static readonly String PREFIX_COMMON = "Common";
        public static readonly String PREFIX_LOCAL = "local";
        public static readonly String PREFIX_LOCAL_TYPES = "localTypes";

        public static readonly String INTERFACE_EDS = "EDS";
        public static readonly String FILEID_NATIVEDESCRIPTION = "NativeDescription";
        /// <summary>
        /// Concatenates to "Common.File.EDS.NativeDescription", the key under which
        /// CreateCipTargetDevice registers the reference to the source EDS file in the device info.
        /// </summary>
        public static readonly String FILEKEY_COMMON_EDS = PREFIX_COMMON + ".File." + INTERFACE_EDS + "." + FILEID_NATIVEDESCRIPTION;

        /// <summary>
        /// CreateConnector uses INTERFACE_COMMON_ETHERNETIP_SCANNER ("Common.EthernetIPScanner") as
        /// the EtherNet/IP connector interface and INTERFACE_COMMON_DEVICENET ("Common.DeviceNet")
        /// for DeviceNet.
        /// </summary>
        public static readonly String INTERFACE_COMMON_ETHERNETIP_SCANNER = PREFIX_COMMON + ".EthernetIPScanner";
        public static readonly String INTERFACE_COMMON_ETHERNETIP_TARGET = PREFIX_COMMON + ".EthernetIPTarget";
        public static readonly String INTERFACE_COMMON_ETHERNETIP_MODULE = PREFIX_COMMON + "." + INTERFACE_ETHERNETIP + ".Module";

        public static readonly String INTERFACE_COMMON_DEVICENET = PREFIX_COMMON + ".DeviceNet";
        public static readonly String INTERFACE_COMMON_DEVICENET_TARGET = PREFIX_COMMON + ".DeviceNetTarget";

        /// <summary>
        /// File IDs passed to AddFileRef by BuildDeviceIcon, CreateIcon and
        /// SearchAdditionalImageFiles; that code adds at most one icon and one image reference per
        /// device.
        /// </summary>
        public static readonly String FILEID_DEVICEICON = "DeviceIcon";
        public static readonly String FILEID_DEVICEIMAGE = "DeviceImage";

        /// <summary>
        /// The ETHERNETIP_NAME_* and DEVICENET_NAME_* values are English display texts, while the
        /// CIP_PREFX_*, ETHERNETIP_PREFX_* and DEVICENET_PREFX_* values are string-reference IDs.
        /// Each struct component pairs one ID with one text, e.g. CIP_PREFX_PARAMETER_SIZE with
        /// ETHERNETIP_NAME_SIZE for the Size component of StructCIPParameter.
        /// </summary>
        public static readonly string ETHERNETIP_NAME_SIZE = "Size in Bytes";
        public static readonly string ETHERNETIP_NAME_PATHSIZE = "Linkpath Size";

        public static readonly string ETHERNETIP_NAME_CLASS = "EthernetIP Class";
        public static readonly string ETHERNETIP_NAME_INSTANCE = "EthernetIP Instance";
        public static readonly string ETHERNETIP_NAME_ATTRIBUTE = "EthernetIP Attribute";

        /// <summary>
        /// Display texts for the error-handling members AbortIfError, JumpToLine and Line of
        /// StructCIPParameter.
        /// </summary>
        public static readonly string ETHERNETIP_NAME_ABORTIFERROR = "Abort if error";
        public static readonly string ETHERNETIP_NAME_JUMPTOLINE = "Jump to line if error";
        public static readonly string ETHERNETIP_NAME_LINE = "Line";

        public static readonly string ETHERNETIP_PARAMETER_PATH = "Parameter Path";

        /// <summary>
        /// With the "CIPParameter" prefix, CIP_PREFX_PARAMETER_SIZE becomes "CIPParameter_Size";
        /// these IDs label the components of the StructCIPParameter type built in CreateDatatypes.
        /// </summary>
        public static readonly string PREFIX_STRUCTCIPPARAMETER = "CIPParameter";
        public static readonly string CIP_PREFX_PARAMETER_SIZE = PREFIX_STRUCTCIPPARAMETER + "_Size";

        public static readonly string CIP_PREFX_PARAMETER_PATHSIZE = PREFIX_STRUCTCIPPARAMETER + "_PathSize";

        public static readonly string CIP_PREFX_PARAMETER_ABORTIFERROR = PREFIX_STRUCTCIPPARAMETER + "_AbortIfError";
        public static readonly string CIP_PREFX_PARAMETER_JUMPTOLINE = PREFIX_STRUCTCIPPARAMETER + "_JumpToLine";
        public static readonly string CIP_PREFX_PARAMETER_LINE = PREFIX_STRUCTCIPPARAMETER + "_Line";

        public static readonly string CIP_PREFX_PARAMETER_PATH = PREFIX_STRUCTCIPPARAMETER + "_ParameterPath";

        /// <summary>
        /// Display texts for StructEthernetIPConnection; CreateDeviceNetTypes also reuses
        /// ETHERNETIP_NAME_RPI for its RPI member.
        /// </summary>
        public static readonly string ETHERNETIP_NAME_CONNECTIONNUMBER = "Connection Number";
        public static readonly string ETHERNETIP_NAME_RPI = "Requested packet intervall";
        public static readonly string ETHERNETIP_NAME_TIMEOUTMULTIPLIER = "Connection Timeout Multiplier";
        public static readonly string ETHERNETIP_NAME_APPLICATIONTYPE = "Connection Application Type";
        public static readonly string ETHERNETIP_NAME_OTCONNECTIONPARAMS = "OT Connection Parameters";
        public static readonly string ETHERNETIP_NAME_TOCONNECTIONPARAMS = "TO Connection Parameters";
        public static readonly string ETHERNETIP_NAME_LARGE_OTCONNECTIONPARAMS = "Large OT Connection Parameters";
        public static readonly string ETHERNETIP_NAME_LARGE_TOCONNECTIONPARAMS = "Large TO Connection Parameters";
        public static readonly string ETHERNETIP_NAME_TRANSPORTTYPE = "Transport Type";
        public static readonly string ETHERNETIP_NAME_TRANSMISSIONINHIBITSCANNER = "Transmission inhibit time Scanner";
        public static readonly string ETHERNETIP_NAME_DUMMY = "Dummy";
        public static readonly string ETHERNETIP_NAME_TRANSMISSIONINHIBITTARGET = "Transmission inhibit time Target";
        public static readonly string ETHERNETIP_NAME_CONNECTIONFLAGS = "Connection Flags";
        public static readonly string ETHERNETIP_NAME_CONNECTIONPATHSIZE = "Connection Path Size";
        public static readonly string ETHERNETIP_NAME_CONFIG1SIZE = "Config#1 Size";
        public static readonly string ETHERNETIP_NAME_CONFIG2SIZE = "Config#2 Size";
        /// <summary>
        /// Display texts for the three DeviceNet structs that CreateDeviceNetTypes defines.
        /// </summary>
        public static readonly string DEVICENET_NAME_INHIBITTIME = "Production Inhibit Time (ms)";
        public static readonly string DEVICENET_NAME_ACKTIMER = "Acknowledge Timer (ms)";
        public static readonly string DEVICENET_NAME_CONNECTIONTYPE = "Connection Type";
        public static readonly string DEVICENET_NAME_TIMEOUTACTION = "Watchdog Timeout Action";
        public static readonly string DEVICENET_NAME_USEOUTPUTBIT = "Use Output Bit";
        public static readonly string DEVICENET_NAME_ENABLE = "Enable";
        public static readonly string DEVICENET_NAME_PATHSIZE = "Connection Path Size (bytes)";
        public static readonly string DEVICENET_NAME_SIZE = "Size (Bytes)";
        public static readonly string DEVICENET_NAME_CONFIGSIZE = "Configuration Size";
        public static readonly string DEVICENET_NAME_CONFIGPATHSIZE = "Config Path Size";
        public static readonly string ETHERNETIP_CONNECTION_PATH = "Connection Path";
        /// <summary>
        /// Both buses use the "StructConnections" prefix, so ETHERNETIP_PREFX_PARAMETER_RPI and
        /// DEVICENET_PREFX_CONNECTION_RPI both evaluate to "StructConnections_RPI". CreateDatatypes
        /// builds only one of the two connection structs per description, choosing it by bus type.
        /// </summary>
        public static readonly string PREFIX_STRUCTCONNECTIONS = "StructConnections";
        public static readonly string ETHERNETIP_PREFX_PARAMETER_CONNECTIONNUMBER = PREFIX_STRUCTCONNECTIONS + "_ConnectionNumber";
        public static readonly string ETHERNETIP_PREFX_PARAMETER_RPI = PREFIX_STRUCTCONNECTIONS + "_RPI";
        public static readonly string ETHERNETIP_PREFX_PARAMETER_TIMEOUTMULTIPLIER = PREFIX_STRUCTCONNECTIONS + "_TimeoutMultiplier";
        public static readonly string ETHERNETIP_PREFX_PARAMETER_APPLICATIONTYPE = PREFIX_STRUCTCONNECTIONS + "_ApplicationType";
        public static readonly string ETHERNETIP_PREFX_PARAMETER_OTCONNECTIONPARAMS = PREFIX_STRUCTCONNECTIONS + "_OTConnectionParams";
        public static readonly string ETHERNETIP_PREFX_PARAMETER_TOCONNECTIONPARAMS = PREFIX_STRUCTCONNECTIONS + "_TOConnectionParams";
        public static readonly string ETHERNETIP_PREFX_PARAMETER_LARGE_OTCONNECTIONPARAMS = PREFIX_STRUCTCONNECTIONS + "_LargeOTConnectionParams";
        public static readonly string ETHERNETIP_PREFX_PARAMETER_LARGE_TOCONNECTIONPARAMS = PREFIX_STRUCTCONNECTIONS + "_LargeTOConnectionParams";
        public static readonly string ETHERNETIP_PREFX_PARAMETER_TRANSPORTTYPE = PREFIX_STRUCTCONNECTIONS + "_TransportType";
        public static readonly string ETHERNETIP_PREFX_PARAMETER_TRANSMISSIONINHIBITSCANNER = PREFIX_STRUCTCONNECTIONS + "_TransmissionInhibitTimeScanner";
        public static readonly string ETHERNETIP_PREFX_PARAMETER_TRANSMISSIONINHIBITTARGET = PREFIX_STRUCTCONNECTIONS + "_TransmissionInhibitTimeTarget";
        public static readonly string ETHERNETIP_PREFX_PARAMETER_DUMMY = PREFIX_STRUCTCONNECTIONS + "_Dummy";
        public static readonly string ETHERNETIP_PREFX_PARAMETER_CONNECTIONFLAGS = PREFIX_STRUCTCONNECTIONS + "_ConnectionFlags";
        public static readonly string ETHERNETIP_PREFX_PARAMETER_CONNECTIONPATHSIZE = PREFIX_STRUCTCONNECTIONS + "_ConnectionPathSize";
        public static readonly string ETHERNETIP_PREFX_PARAMETER_CONFIG1SIZE = PREFIX_STRUCTCONNECTIONS + "_Config1Size";
        public static readonly string ETHERNETIP_PREFX_PARAMETER_CONFIG2SIZE = PREFIX_STRUCTCONNECTIONS + "_Config2Size";
        public static readonly string DEVICENET_PREFX_CONNECTION_RPI = PREFIX_STRUCTCONNECTIONS + "_RPI";
        public static readonly string DEVICENET_PREFX_CONNECTION_INHIBITTIME = PREFIX_STRUCTCONNECTIONS + "_ProductionInhibitTime";
        public static readonly string DEVICENET_PREFX_CONNECTION_ACKTIMER = PREFIX_STRUCTCONNECTIONS + "_AcknowledgeTimer";
        public static readonly string DEVICENET_PREFX_CONNECTION_CONNECTIONTYPE = PREFIX_STRUCTCONNECTIONS + "_ConnectionType";
        public static readonly string DEVICENET_PREFX_CONNECTION_TIMEOUTACTION = PREFIX_STRUCTCONNECTIONS + "_WatchdogTimeoutAction";
        public static readonly string DEVICENET_PREFX_CONNECTION_USE_OUTPUTBIT = PREFIX_STRUCTCONNECTIONS + "_UseOutputBit";

        /// <summary>
        /// IDs for the DeviceNet connection-entry struct, such as "StructConnectionEntry_Enable".
        /// </summary>
        public static readonly string DEVICENET_PREFX_STRUCTCONNECTIONENTRY = "StructConnectionEntry";
        public static readonly string DEVICENET_PREFX_CONNECTIONENTRY_ENABLE = DEVICENET_PREFX_STRUCTCONNECTIONENTRY + "_Enable";
        public static readonly string DEVICENET_PREFX_CONNECTIONENTRY_PATHSIZE = DEVICENET_PREFX_STRUCTCONNECTIONENTRY + "_PathSize";
        public static readonly string DEVICENET_PREFX_CONNECTIONENTRY_SIZE = DEVICENET_PREFX_STRUCTCONNECTIONENTRY + "_Size";

        /// <summary>
        /// This prefix equals the struct type name "StructDeviceNetConfigAssemblyInfo" created in
        /// CreateDeviceNetTypes, giving IDs such as "StructDeviceNetConfigAssemblyInfo_ConfigSize".
        /// </summary>
        public static readonly string DEVICENET_PREFX_STRUCTCONFIGINFO = "StructDeviceNetConfigAssemblyInfo";
        public static readonly string DEVICENET_PREFX_CONFIGINFO_CONFIGSIZE = DEVICENET_PREFX_STRUCTCONFIGINFO + "_ConfigSize";
        public static readonly string DEVICENET_PREFX_CONFIGINFO_PATHSIZE = DEVICENET_PREFX_STRUCTCONFIGINFO + "_ConfigPathSize";

        /// <summary>
        /// The "ParamN" prefix labels the members of the CIPBaseParamN and CIPParamN structs, e.g.
        /// CIP_PREFX_PARAMN_MINVALUE is "ParamN_MinValue".
        /// </summary>
        public static readonly string PREFIX_STRUCTPARAMN = "ParamN";
        public static readonly string CIP_PREFX_PARAMN_NAME = PREFIX_STRUCTPARAMN + "_Name";
        public static readonly string CIP_PREFX_PARAMN_HELPSTRING = PREFIX_STRUCTPARAMN + "_HelpString";
        public static readonly string CIP_PREFX_PARAMN_READONLY = PREFIX_STRUCTPARAMN + "_ReadOnly";
        public static readonly string CIP_PREFX_PARAMN_BITSIZE = PREFIX_STRUCTPARAMN + "_BitSize";
        public static readonly string CIP_PREFX_PARAMN_DATASIZE = PREFIX_STRUCTPARAMN + "_DataSize";
        public static readonly string CIP_PREFX_PARAMN_DATATYPE = PREFIX_STRUCTPARAMN + "_DataType";
        public static readonly string CIP_PREFX_PARAMN_MINVALUE = PREFIX_STRUCTPARAMN + "_MinValue";
        public static readonly string CIP_PREFX_PARAMN_MAXVALUE = PREFIX_STRUCTPARAMN + "_MaxValue";
        public static readonly string CIP_PREFX_PARAMN_DEFAULTVALUE = PREFIX_STRUCTPARAMN + "_DefaultValue";
        public static readonly string CIP_PREFX_PARAMN_SCALING_MULTIPLIER = PREFIX_STRUCTPARAMN + "_ScalingMultiplier";
        public static readonly string CIP_PREFX_PARAMN_SCALING_DIVISOR = PREFIX_STRUCTPARAMN + "_ScalingDivisor";
        public static readonly string CIP_PREFX_PARAMN_SCALING_BASE = PREFIX_STRUCTPARAMN + "_ScalingBase";
        public static readonly string CIP_PREFX_PARAMN_SCALING_OFFSET = PREFIX_STRUCTPARAMN + "_ScalingOffset";
        public static readonly string CIP_PREFX_PARAMN_LINKING_MULTIPLIER = PREFIX_STRUCTPARAMN + "_LinkingMultiplier";
        public static readonly string CIP_PREFX_PARAMN_LINKING_DIVISOR = PREFIX_STRUCTPARAMN + "_LinkingDivisor";
        public static readonly string CIP_PREFX_PARAMN_LINKING_BASE = PREFIX_STRUCTPARAMN + "_LinkingBase";
        public static readonly string CIP_PREFX_PARAMN_LINKING_OFFSET = PREFIX_STRUCTPARAMN + "_LinkingOffset";
        public static readonly string CIP_PREFX_PARAMN_SUPPORTS_SCALING = PREFIX_STRUCTPARAMN + "_SupportsScaling";
        public static readonly string CIP_PREFX_PARAMN_SUPPORTS_SCALINGLINKS = PREFIX_STRUCTPARAMN + "_SupportsScalingLinks";

        /// <summary>
        /// Names of the bit-field types CreateDatatypes adds over BYTE, WORD and DWORD, with 8, 16
        /// and 32 BOOL members.
        /// </summary>
        public static readonly string BITFIELDBYTE = "TBitFieldByte";
        public static readonly string BITFIELDWORD = "TBitFieldWord";
        public static readonly string BITFIELDDWORD = "TBitFieldDWord";

        public static readonly string
            REQUIREDLIB_ETHERNETIPLOWLEVEL = "EthernetIPLowLevel";

        public static readonly string
            REQUIREDLIB_ETHERNETIPLOWLEVEL_VERSION = "3.3.0.0";

        public static readonly string
            REQUIREDLIB_ETHERNETIPLOWLEVEL_VENDOR = "PELTELOR - Smart Software Solutions GmbH";

        public static readonly string
            REQUIREDLIB_ETHERNETIPLOWLEVEL_FBBASE = "$(DeviceName)";

        public static readonly string
            REQUIREDLIB_ETHERNETIPLOWLEVEL_FBNAME = "ENIP_Device";

        public static readonly string
            REQUIREDLIB_ETHERNETIPLOWLEVEL_INITIALIZEMETHOD = "Initialize";
        #endregion
        #endregion
        #region Private

        /// <summary>
        /// Supplies CurrentEdsTypes, the bus types Import builds descriptions for; it is set once
        /// in the constructor.
        /// </summary>
        private readonly EdsDeviceDescriptionConverter _baseConverter;

        /// <summary>
        /// Static, so every CipImporter instance shares this list. Icon files produced from
        /// embedded icon content by any instance collect here until CleanUp on any instance deletes
        /// them and empties the list.
        /// </summary>
        private readonly static List<string> _liTemporaryFiles = new List<string>();

        private readonly Version EthernetIPImportVersion = new Version(4, 2, 0, 0);
        private readonly Version DeviceNetImportVersion = new Version(3, 4, 3, 0);

        /// <summary>
        /// Devices accepted by the last Import, in the order of CurrentEdsTypes;
        /// GetDeviceDescription takes indexes into this list.
        /// </summary>
        private readonly List<CipDeviceInfo> _devices = new List<CipDeviceInfo>();
        /// <summary>
        /// Fatal errors gathered during Import; Messages returns this same list.
        /// </summary>
        private readonly List<ConverterMessage> _lConverterMessage = new List<ConverterMessage>();
        /// <summary>
        /// Stores the base converter; nothing is read from it until Import runs.
        /// </summary>
        public CipImporter(EdsDeviceDescriptionConverter baseConverter)
        {
            _baseConverter = baseConverter;
        }

        /// <summary>
        /// Runs one import pass. Both result lists are cleared first, so earlier results are lost
        /// even when this pass fails. The EDS is parsed once, and the same IniFile goes to the
        /// importer for each requested bus type. A type whose import fails adds a message and
        /// contributes no device. Returns true when at least one device was built: an EDS requested
        /// for both buses still returns true if DeviceNet is refused as modular but EtherNet/IP
        /// succeeds.
        /// </summary>
        public bool Import(Stream stream, string stStreamName)
        {
            _lConverterMessage.Clear();
            _devices.Clear();

            // If this list is empty, the loop does nothing and Import returns false without adding
            // a message.
            var currentEdsTypes = _baseConverter.CurrentEdsTypes;

            // Setting Position requires a seekable stream; rewinding on both sides of the parse
            // leaves the stream at its start for whoever reads it next.
            stream.Position = 0;
            var iniFile = EnipHelper.LoadCIPEDS(new StreamReader(stream));
            stream.Position = 0;

            foreach (var edsType in currentEdsTypes)
            {
                CipDeviceInfo deviceInfo = null;
                switch (edsType)
                {
                    case EDSType.DEVICENET:
                        deviceInfo = ImportDeviceNetDevice(stStreamName, iniFile);
                        break;

                    case EDSType.ETHERNETIP:
                        deviceInfo = ImportEnipDevice(stStreamName, iniFile);
                        break;

                    // Any other bus type trips the assertion in debug builds and is reported as a
                    // fatal error; the loop then continues with the remaining types.
                    default:
                        Debug.Assert(false);
                        var message = new ConverterMessage(DeviceDescriptionMessageSeverity.FATALERROR, GenericStrings.UnkownCIPDeviceClass, String.Empty);
                        _lConverterMessage.Add(message);
                        break;
                }
                // Null means this type was refused or failed, and the reason is already in the
                // message list.
                if (deviceInfo != null)
                {
                    _devices.Add(deviceInfo);
                }
            }

            // Zero devices counts as failure for the caller, even when no message was added.
            return _devices.Count > 0;
        }

        /// <summary>
        /// Builds the DeviceNet variant. Any EDS with a modular section is refused: a true result
        /// from ReadModularSection ends the import with a fatal message. eType must be set before
        /// CreateCipTargetDevice, which switches on it for identification, data types, connector
        /// and parameters. Any exception from parsing or building becomes one generic fatal
        /// message, and the caller gets null instead of an exception.
        /// </summary>
        private CipDeviceInfo ImportDeviceNetDevice(string streamName, IniFile iniFile)
        {
            CipDeviceInfo deviceInfo = null;
            try
            {
                var device = new CipDevice(streamName, iniFile);
                if (device.Modular.ReadModularSection(iniFile))
                {
                    var message = new ConverterMessage(DeviceDescriptionMessageSeverity.FATALERROR, GenericStrings.DeviceNetModularNotSupported, String.Empty);
                    _lConverterMessage.Add(message);
                    return null;

                }
                device.eType = EDSType.DEVICENET;
                var builder = CreateCipTargetDevice(device);
                if (builder != null)
                {
                    deviceInfo = new CipDeviceInfo { Builder = builder, Device = device };
                }
            }
            catch
            {
                // Catches every exception, including those from CreateCipTargetDevice; only the
                // generic text is recorded, not the exception's details.
                var message = new ConverterMessage(DeviceDescriptionMessageSeverity.FATALERROR, GenericStrings.ErrorReadingCIPEDS, String.Empty);
                _lConverterMessage.Add(message);
            }
            return deviceInfo;
        }
        /// <summary>
        /// Builds the EtherNet/IP variant. Unlike DeviceNet, modular EDS files are accepted with
        /// two exceptions: a chassis is refused, and a modular non-chassis file must contain a
        /// Connection Manager section. Non-modular files skip both checks. Exceptions end in the
        /// same generic fatal message as in the DeviceNet path, and null is returned.
        /// </summary>
        private CipDeviceInfo ImportEnipDevice(string streamName, IniFile iniFile)
        {
            CipDeviceInfo deviceInfo = null;
            try
            {
                var device = new CipDevice(streamName, iniFile);
                var isModular = device.Modular.ReadModularSection(iniFile);
                device.eType = EDSType.ETHERNETIP;
                if (isModular)
                {
                    // Consulted only for modular files. Without this check a chassis would reach
                    // CreateCipTargetDevice, where CreateConnector returns null for it and
                    // CreateHostParameterSet adds no parameters.
                    if (device.Modular.IsChassis)
                    {
                        var message = new ConverterMessage(DeviceDescriptionMessageSeverity.FATALERROR, GenericStrings.EtherNetIPChassisNotSupported, String.Empty);
                        _lConverterMessage.Add(message);
                        return null;
                    }
                    else
                    {
                        // Find returns null when the section is absent; the section name is taken
                        // from CONNECTIONMANAGER_SECTION.
                        if (iniFile.Find(CONNECTIONMANAGER_SECTION) == null)
                        {
                            var message = new ConverterMessage(DeviceDescriptionMessageSeverity.FATALERROR, GenericStrings.EtherNetIPModularWithoutConnectionManager, String.Empty);
                            _lConverterMessage.Add(message);
                            return null;
                        }
                    }
                }
                var builder = CreateCipTargetDevice(device);
                if (builder != null)
                {
                    deviceInfo = new CipDeviceInfo { Builder = builder, Device = device };
                }
            }
            catch
            {
                var message = new ConverterMessage(DeviceDescriptionMessageSeverity.FATALERROR, GenericStrings.ErrorReadingCIPEDS, String.Empty);
                _lConverterMessage.Add(message);
            }
            return deviceInfo;
        }

        #region IDeviceDescriptionConverter2 implementation (Import of multiple devices in the same stream)

        /// <summary>
        /// The number of devices from the last Import; 0 before any Import and after a failed one.
        /// </summary>
        public int DeviceDescriptionCount
        {
            get { return _devices.Count; }
        }

        /// <summary>
        /// Writes the description of the device at nIndex into the given stream and returns that
        /// device's product name. It is valid only after Import. Indexes run from 0 to
        /// DeviceDescriptionCount - 1, and anything outside throws ArgumentOutOfRangeException,
        /// e.g. index 1 after an import that produced one device. A second call for the same index
        /// builds again from the same builder.
        /// </summary>
        public string GetDeviceDescription(int nIndex, Stream stream)
        {
            if ((nIndex < 0) || (nIndex >= _devices.Count))
                throw new ArgumentOutOfRangeException("nIndex", nIndex, "Index out of range");

            // The description goes into the caller's stream; this method does not rewind that
            // stream afterwards.
            _devices[nIndex].Builder.BuildDeviceDescription(stream);

            return _devices[nIndex].Device.stProdName;
        }

        #endregion

        #region IDeviceDescriptionConverter3 implementation (Message Viewer)

        /// <summary>
        /// The handler is not passed on; results and errors come from the two-argument Import and
        /// are read through Messages.
        /// </summary>
        public bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
        {
            return Import(stream, stStreamName);
        }

        #endregion
        #region IDeviceDescriptionConverter

        /// <summary>
        /// Deletes every temporary icon file recorded so far by any instance, then clears the
        /// shared list. A file that no longer exists is skipped, and any failure while checking or
        /// deleting a file is swallowed so the remaining files are still tried. The list is cleared
        /// even when some deletions failed, so those files are not tried again later.
        /// </summary>
        public void CleanUp()
        {
            if (_liTemporaryFiles.Count > 0)
            {
                foreach (var fi in _liTemporaryFiles)
                {
                    try
                    {
                        if (LongPathFile.Exists(fi))
                        {
                            LongPathFile.Delete(fi, false, false);
                        }
                    }
                    catch
                    {
                    }
                }
                _liTemporaryFiles.Clear();
            }
        }

        #endregion

        #region IDeviceDescriptionConverter2 Members

        /// <summary>
        /// The identification types this converter handles; they match the types
        /// CreateCipTargetDevice passes to CreateDeviceIdentification, 49 for DeviceNet and 101 for
        /// EtherNet/IP.
        /// </summary>
        public uint[] ResponsibleDeviceTypes
        {
            get { return new uint[] {49, 101}; }
        }

        public bool CheckUpdateImportFile(Version PluginVersionInstalled, IDeviceDescription devdesc)
        {
            Version OldPluginVersion;
            // Stays false whenever TryParse succeeds, because the checks below sit inside the
            // failure branch.
            bool Check = false;
            // use plugin version from any older file (<= 4.2.0 plugin version)
            if (!Version.TryParse(devdesc.DeviceIdentification.Version, out OldPluginVersion))
            {
                if (devdesc.DeviceIdentification.Type == 49) //DeviceNet
                {
                    if (PluginVersionInstalled < DeviceNetImportVersion)
                    {
                        Check = true;
                    }
                }
                else if (devdesc.DeviceIdentification.Type == 101) //Ethernet/IP
                {
                    if (PluginVersionInstalled < EthernetIPImportVersion)
                    {
                        Check = true;
                    }
                }
            }
            return Check;
        }
        #endregion
        #region IDeviceDescriptionConverter2 Members


        /// <summary>
        /// StartReImport and EndReImport are both empty, so ReImport behaves the same whether or
        /// not they bracket it.
        /// </summary>
        public void StartReImport()
        {
        }

        public void EndReImport()
        {
        }

        #endregion
        #region IDeviceDescriptionConverter2 Members

        /// <summary>
        /// Maps identification type 49 to the DeviceNet import version and 101 to the EtherNet/IP
        /// one; any other type yields null, which callers must handle.
        /// </summary>
        public Version GetImportPluginVersion(IDeviceDescription devdesc)
        {
            if (devdesc.DeviceIdentification.Type == 49) //DeviceNet
            {               
                return DeviceNetImportVersion;
            }
            else if (devdesc.DeviceIdentification.Type == 101) //Ethernet/IP
            {
                return EthernetIPImportVersion;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Re-import is a plain Import of the new stream. devdesc is not read, so the result
        /// depends only on the stream and CurrentEdsTypes.
        /// </summary>
        public bool ReImport(Stream stream, string stStreamName, IDeviceDescription devdesc)
        {
            return Import(stream, stStreamName);
        }
        #endregion
        /// <summary>
        /// Builds one complete description for dev and returns the builder holding it, or null when
        /// eType is neither DeviceNet nor EtherNet/IP. Order matters here. Namespaces are set
        /// before any string, type or file reference is added. CreateDatatypes must run before any
        /// parameter names the Keying, bit-field or struct types. The device element must exist
        /// before CreateConnector attaches to it, and the connector before CreateHostParameterSet
        /// adds its sections. GetDeviceDescription serializes the returned builder later.
        /// </summary>
        public IBuilder7 CreateCipTargetDevice(CipDevice dev)
        {
            // Each call creates a new builder, so each bus type imported from the same EDS gets
            // its own description.
            var builder = APEnvironment.CreateDeviceDescriptionBuilder();
            builder.SetStringsNamespace(PREFIX_LOCAL);
            builder.SetTypesNamespace(PREFIX_LOCAL_TYPES);
            builder.SetFilesNamespace(PREFIX_LOCAL);

            // The EDS reference records only the file name; the directory is used to find an icon
            // file named in the EDS.
            var fileName = System.IO.Path.GetFileName(dev.stFilename);
            var dirName = System.IO.Path.GetDirectoryName(dev.stFilename);

            // Needs dev.eType already set, because the connection types and the import plugin
            // version are chosen from it.
            CreateDatatypes(builder, dev);

            // Revisions are written as lowercase hex after "16#": major 10 and minor 2 give "Major
            // Revision=16#a, Minor Revision = 16#2".
            string version = "Major Revision=16#" + dev.uiMajRev.ToString("x") + ", Minor Revision = 16#" + dev.uiMinRev.ToString("x");
            IBuilderDeviceIdentification deviceIdentification;
            string description;
            switch (dev.eType)
            {
                case EDSType.DEVICENET:
                    deviceIdentification = builder.CreateDeviceIdentification(49, dev.GetDeviceIdString(), version);
                    description = "DeviceNet Target imported from EDS File: ";
                    break;

                case EDSType.ETHERNETIP:
                    deviceIdentification = builder.CreateDeviceIdentification(101, dev.GetDeviceIdString(), version);
                    description = "EtherNet/IP Target imported from EDS File: ";
                    break;

                // Reached only for other bus types. In release builds the caller receives null and
                // stores no device, and no message is added.
                default:
                    Debug.Assert(false);
                    return null;
            }
            // The device name string uses the fixed ID "devicename" with the product name as its
            // text.
            IBuilderStringRef stringrefDeviceName = builder.AddStringRef("en-en", "devicename", dev.stProdName);
            // For the file "C:\eds\Dev.eds" and product "Dev 1" on EtherNet/IP, the result is
            // "EtherNet/IP Target imported from EDS File: Dev.eds Device: Dev 1".
            description += System.IO.Path.GetFileName(dev.stFilename);
            description += " Device: ";
            description += dev.stProdName;
            IBuilderStringRef stringrefDescription = builder.AddStringRef("en-en", "typedevicedescription", description);

            // The vendor string's ID is derived from the vendor name: spaces are removed, then
            // each remaining character outside A-Z, a-z and 0-9 becomes "a". "Foo-Bar Inc."
            // becomes "Foo-BarInc." and then "FooaBarInca", while the displayed text keeps the
            // original name.
            string stVendor = dev.stVendName.Replace(" ", "");
            stVendor = Regex.Replace(stVendor, @"[^a-zA-Z0-9]", "a");//should be a valid identifier
            IBuilderStringRef stringrefVendor = builder.AddStringRef("en-en", stVendor, dev.stVendName);

            IBuilderFileRef filerefImage, filerefIcon;
            // Either reference may come back null when no icon or image is found; CreateDeviceInfo
            // receives them unchanged.
            CreateIcon(builder, dev, dirName, out filerefImage, out filerefIcon);

            var deviceInfo = builder.CreateDeviceInfo(stringrefDeviceName, stringrefDescription, stringrefVendor, dev.stCatalog, filerefImage, filerefIcon);
            var deviceElement = builder.CreateDevice2(false, deviceIdentification, deviceInfo);


            // Null for a chassis. CreateHostParameterSet checks IsChassis before it touches the
            // connector, so that null is not dereferenced there.
            var connector = CreateConnector(builder, dev, deviceElement);
            CreateHostParameterSet(builder, dev, connector);
            // Added last and registered under FILEKEY_COMMON_EDS; it points at the EDS by file
            // name in the local file namespace.
            var eds = builder.AddFileRef(null, PREFIX_LOCAL, "EDSFile", fileName);
            deviceInfo.AddFileRef(FILEKEY_COMMON_EDS, eds);

            return builder;
        }

        /// <summary>
        /// Chooses the icon and image references; stInstPath is the EDS directory. An icon file
        /// named in the EDS is used when the EDS has no embedded icon content. Otherwise
        /// ReadIconContent reads the embedded content, and on success the resulting file is
        /// recorded as temporary and referenced. Files next to the EDS with the same base name can
        /// then fill whichever slot is still empty. Finally, a device with only an icon uses that
        /// icon for the image as well.
        /// </summary>
        private static void CreateIcon(IBuilder7 builder, CipDevice dev, string stInstPath, out IBuilderFileRef filerefImage, out IBuilderFileRef filerefIcon)
        {
            filerefImage = null;
            filerefIcon = null;
            // The comparisons are against String.Empty, so a null stIconFile or stIconContents
            // does not count as empty.
            if (dev.stIconFile != String.Empty && dev.stIconContents == String.Empty)
            {
                filerefIcon = BuildDeviceIcon(builder, System.IO.Path.Combine(stInstPath, dev.stIconFile));
            }
            else if (dev.stIconContents != String.Empty && dev.ReadIconContent())
            {
                // The name is recorded for CleanUp before the reference is created; the builder
                // receives only the stIconFile string.
                _liTemporaryFiles.Add(dev.stIconFile);
                filerefIcon = builder.AddFileRef(null, PREFIX_LOCAL, FILEID_DEVICEICON, dev.stIconFile);
            }
            /*
             * search for additional image/icon files
             */
            SearchAdditionalImageFiles(builder, dev, ref filerefImage, ref filerefIcon);

            // With an icon and no image, the image reference becomes the icon reference; with
            // neither, both stay null.
            filerefImage = filerefImage ?? filerefIcon;


        }

        /// <summary>
        /// Searches the EDS directory, without subdirectories, for files that share the EDS base
        /// name: "Dev.eds" gives the pattern "Dev.*", which can match "Dev.ico" or "Dev.png". Files
        /// ending in .EDS in any case are skipped, as are files Helper.IsImage rejects. An .ICO
        /// fills the icon slot and any other image fills the image slot, each only while it is
        /// empty, so the first match in enumeration order wins.
        /// </summary>
        private static void SearchAdditionalImageFiles(IBuilder7 builder, CipDevice dev, ref IBuilderFileRef filerefImage, ref IBuilderFileRef filerefIcon)
        {
            var pattern = System.IO.Path.GetFileNameWithoutExtension(dev.stFilename) + ".*";
            // Directory.EnumerateFiles throws if the directory does not exist; the exception
            // leaves CreateCipTargetDevice, and the import method reports it as the generic read
            // error.
            foreach (var fileName in Directory.EnumerateFiles(System.IO.Path.GetDirectoryName(dev.stFilename), pattern, SearchOption.TopDirectoryOnly))
            {
                var file_ext = System.IO.Path.GetExtension(fileName);
                if (!file_ext.Equals(".EDS", StringComparison.CurrentCultureIgnoreCase) && Helper.IsImage(fileName))
                {
                    if (file_ext.Equals(".ICO", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (filerefIcon == null)
                        {
                            filerefIcon = builder.AddFileRef(null, PREFIX_LOCAL, FILEID_DEVICEICON, System.IO.Path.GetFileName(fileName));
                        }
                    }
                    else
                    {
                        if (filerefImage == null)
                        {
                            filerefImage = builder.AddFileRef(null, PREFIX_LOCAL, FILEID_DEVICEIMAGE, System.IO.Path.GetFileName(fileName));
                        }
                    }
                    // Checked after each accepted image file, so a pre-filled icon slot plus the
                    // first non-icon image ends the search.
                    if (filerefIcon != null && filerefImage != null)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Registers every data type the parameters of the description use. It adds three bit-field
        /// types of 8, 16 and 32 BOOL members named from Bit0 upwards and defaulting to FALSE, plus
        /// the Keying bit field with six flags. Then come the connection structs of the device's
        /// bus type, StructCIPParameter, and the CIPBaseParamN and CIPParamN structs. The bus step
        /// also stamps the import plugin version, so an eType that is neither bus gets no
        /// connection types and no version.
        /// </summary>
        private void CreateDatatypes(IBuilder7 builder, CipDevice cipDevice)
        {
            var dtBitfieldByte = builder.AddBitfieldType(BITFIELDBYTE, PREFIX_STD_BYTE);
            for (int i = 0; i < 8; i++)
            {
                // "{0:d}" prints the index in decimal, giving Bit0 through Bit7 here; the same
                // text serves as string ID and display text.
                var name = String.Format("Bit{0:d}", i);
                var stringRef = builder.AddStringRef("en-en", name, name);
                var valueType = builder.CreateValueType(PREFIX_STD_BOOL);
                valueType.SetDefaultValue("FALSE");
                dtBitfieldByte.AddComponent(name, PREFIX_STD_BOOL, valueType, stringRef);
            }

            var dtBitfieldWord = builder.AddBitfieldType(BITFIELDWORD, PREFIX_STD_WORD);
            for (int i = 0; i < 16; i++)
            {
                var name = String.Format("Bit{0:d}", i);
                var stringRef = builder.AddStringRef("en-en", name, name);
                var valueType = builder.CreateValueType(PREFIX_STD_BOOL);
                valueType.SetDefaultValue("FALSE");
                dtBitfieldWord.AddComponent(name, PREFIX_STD_BOOL, valueType, stringRef);
            }

            var dtBitfieldDWord = builder.AddBitfieldType(BITFIELDDWORD, PREFIX_STD_DWORD);
            for (int i = 0; i < 32; i++)
            {
                var name = String.Format("Bit{0:d}", i);
                var stringRef = builder.AddStringRef("en-en", name, name);
                var valueType = builder.CreateValueType(PREFIX_STD_BOOL);
                valueType.SetDefaultValue("FALSE");
                dtBitfieldDWord.AddComponent(name, PREFIX_STD_BOOL, valueType, stringRef);
            }

            /* Keying */
            var dtKeying = builder.AddBitfieldType("Keying", PREFIX_STD_BYTE);

            // The Keying members get no value type here and use a null language; the Keying
            // parameter in CreateHostParameterSet gives their element values.
            var stringref = builder.AddStringRef(null, "CheckDeviceType", "Check Device Type");
            dtKeying.AddComponent("CheckDeviceType", PREFIX_STD_BOOL, null, stringref);

            stringref = builder.AddStringRef(null, "CheckVendorCode", "Check Vendor Code");
            dtKeying.AddComponent("CheckVendorCode", PREFIX_STD_BOOL, null, stringref);

            stringref = builder.AddStringRef(null, "CheckProductCode", "Check Product Code");
            dtKeying.AddComponent("CheckProductCode", PREFIX_STD_BOOL, null, stringref);

            stringref = builder.AddStringRef(null, "CheckMajorRevision", "Check Major Revision");
            dtKeying.AddComponent("CheckMajorRevision", PREFIX_STD_BOOL, null, stringref);

            stringref = builder.AddStringRef(null, "CheckMinorRevision", "Check Minor Revision");
            dtKeying.AddComponent("CheckMinorRevision", PREFIX_STD_BOOL, null, stringref);

            stringref = builder.AddStringRef(null, "CompatibilityBit", "Compatibility Bit");
            dtKeying.AddComponent("CompatibilityBit", PREFIX_STD_BOOL, null, stringref);

            /* Connections */
            switch (cipDevice.eType)
            {
                // The version stamp follows the same bus switch as the connection types, so each
                // description carries the version of the importer path that built it.
                case EDSType.ETHERNETIP:
                    CreateEthernetIpTypes(builder);
                    builder.SetImportPluginVersion(EthernetIPImportVersion);
                    break;

                case EDSType.DEVICENET:
                    CreateDeviceNetTypes(builder);
                    builder.SetImportPluginVersion(DeviceNetImportVersion);
                    break;
            }

            /* CIP Parameter */
            var structCIPParameterData = builder.AddStructType("StructCIPParameter");

            // StructCIPParameter has Size and PathSize as WORD, AbortIfError and JumpToLine as
            // BOOL, and Line as UINT, each defaulting to 0 or FALSE.
            var stringRefSize = builder.AddStringRef("en-en", CIP_PREFX_PARAMETER_SIZE, ETHERNETIP_NAME_SIZE);
            var valueTypeSize = builder.CreateValueType(PREFIX_STD_WORD);
            valueTypeSize.SetDefaultValue("0");
            structCIPParameterData.AddComponent("Size", PREFIX_STD_WORD, valueTypeSize, stringRefSize);

            var stringRefPathsize = builder.AddStringRef("en-en", CIP_PREFX_PARAMETER_PATHSIZE, ETHERNETIP_NAME_PATHSIZE);
            var valueTypePathSize = builder.CreateValueType(PREFIX_STD_WORD);
            valueTypePathSize.SetDefaultValue("0");
            structCIPParameterData.AddComponent("PathSize", PREFIX_STD_WORD, valueTypePathSize, stringRefPathsize);

            var stringRefAbortIfError = builder.AddStringRef("en-en", CIP_PREFX_PARAMETER_ABORTIFERROR, ETHERNETIP_NAME_ABORTIFERROR);
            var valueTypeAbortIfError = builder.CreateValueType(PREFIX_STD_BOOL);
            valueTypeAbortIfError.SetDefaultValue("FALSE");
            structCIPParameterData.AddComponent("AbortIfError", PREFIX_STD_BOOL, valueTypeAbortIfError, stringRefAbortIfError);

            var stringRefJumpToLine = builder.AddStringRef("en-en", CIP_PREFX_PARAMETER_JUMPTOLINE, ETHERNETIP_NAME_JUMPTOLINE);
            var valueTypeJumpToLine = builder.CreateValueType(PREFIX_STD_BOOL);
            valueTypeJumpToLine.SetDefaultValue("FALSE");
            structCIPParameterData.AddComponent("JumpToLine", PREFIX_STD_BOOL, valueTypeJumpToLine, stringRefJumpToLine);

            var stringRefLine = builder.AddStringRef("en-en", CIP_PREFX_PARAMETER_LINE, ETHERNETIP_NAME_LINE);
            var valueTypeXLine = builder.CreateValueType(PREFIX_STD_UINT);
            valueTypeXLine.SetDefaultValue("0");
            structCIPParameterData.AddComponent("Line", PREFIX_STD_UINT, valueTypeXLine, stringRefLine);

            /* DeviceNet ParamN */
            var structCipBaseParamN = builder.AddStructType("CIPBaseParamN");

            // CIPBaseParamN holds only ReadOnly, BitSize and DataSize. CIPParamN repeats those
            // three with the same member names and string IDs, and adds name, help text, type,
            // range, default, scaling and linking members.
            var stringrefReadOnly = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_READONLY, "ReadOnly");
            var valueTypeReadOnly = builder.CreateValueType(PREFIX_STD_BOOL);
            valueTypeReadOnly.SetDefaultValue("FALSE");
            structCipBaseParamN.AddComponent("ReadOnly", PREFIX_STD_BOOL, valueTypeReadOnly, stringrefReadOnly);

            var stringrefBitSize = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_BITSIZE, "BitSize");
            var valueTypeBitSize = builder.CreateValueType(PREFIX_STD_UINT);
            valueTypeBitSize.SetDefaultValue("0");
            structCipBaseParamN.AddComponent("BitSize", PREFIX_STD_UINT, valueTypeBitSize, stringrefBitSize);

            var stringrefDataSize = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_DATASIZE, "DataSize");
            var valueTypeDataSize = builder.CreateValueType(PREFIX_STD_UINT);
            valueTypeDataSize.SetDefaultValue("0");
            structCipBaseParamN.AddComponent("DataSize", PREFIX_STD_UINT, valueTypeDataSize, stringrefDataSize);

            var structCIPParamNData = builder.AddStructType("CIPParamN");

            var stringrefName = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_NAME, "Name");
            var valueTypeName = builder.CreateValueType(PREFIX_STD_STRING);
            // STRING defaults are written as quoted literals such as "'ParamN'"; the vendor name
            // parameter in CreateHostParameterSet follows the same form.
            valueTypeName.SetDefaultValue("'ParamN'");
            structCIPParamNData.AddComponent("Name", PREFIX_STD_STRING, valueTypeName, stringrefName);

            var stringrefHelpString = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_HELPSTRING, "HelpString");
            var valueTypeHelpString = builder.CreateValueType(PREFIX_STD_STRING);
            valueTypeHelpString.SetDefaultValue("'Help String'");
            structCIPParamNData.AddComponent("HelpString", PREFIX_STD_STRING, valueTypeHelpString, stringrefHelpString);

            var stringrefReadOnly2 = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_READONLY, "ReadOnly");
            var valueTypeReadOnly2 = builder.CreateValueType(PREFIX_STD_BOOL);
            valueTypeReadOnly2.SetDefaultValue("FALSE");
            structCIPParamNData.AddComponent("ReadOnly", PREFIX_STD_BOOL, valueTypeReadOnly2, stringrefReadOnly2);

            var stringrefBitSize2 = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_BITSIZE, "BitSize");
            var valueTypeBitSize2 = builder.CreateValueType(PREFIX_STD_UINT);
            valueTypeBitSize2.SetDefaultValue("0");
            structCIPParamNData.AddComponent("BitSize", PREFIX_STD_UINT, valueTypeBitSize2, stringrefBitSize2);

            var stringrefDataSize2 = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_DATASIZE, "DataSize");
            var valueTypeDataSize2 = builder.CreateValueType(PREFIX_STD_UINT);
            valueTypeDataSize2.SetDefaultValue("0");
            structCIPParamNData.AddComponent("DataSize", PREFIX_STD_UINT, valueTypeDataSize2, stringrefDataSize2);

            var stringrefDataType = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_DATATYPE, "DataType");
            var valueTypeDataType = builder.CreateValueType(PREFIX_STD_STRING);
            valueTypeDataType.SetDefaultValue("'BOOL'");
            structCIPParamNData.AddComponent("DataType", PREFIX_STD_STRING, valueTypeDataType, stringrefDataType);

            var stringrefMinValue = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_MINVALUE, "MinValue");
            var valueTypeMinValue = builder.CreateValueType(PREFIX_STD_UDINT);
            valueTypeMinValue.SetDefaultValue("0");
            structCIPParamNData.AddComponent("MinValue", PREFIX_STD_UDINT, valueTypeMinValue, stringrefMinValue);

            var stringrefMaxValue = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_MAXVALUE, "MaxValue");
            var valueTypeMaxValue = builder.CreateValueType(PREFIX_STD_UDINT);
            valueTypeMaxValue.SetDefaultValue("0");
            structCIPParamNData.AddComponent("MaxValue", PREFIX_STD_UDINT, valueTypeMaxValue, stringrefMaxValue);

            var stringrefDefaultValue = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_DEFAULTVALUE, "DefaultValue");
            var valueTypeDefaultValue = builder.CreateValueType(PREFIX_STD_UDINT);
            valueTypeDefaultValue.SetDefaultValue("0");
            structCIPParamNData.AddComponent("DefaultValue", PREFIX_STD_UDINT, valueTypeDefaultValue, stringrefDefaultValue);

            var stringrefScalingMultiplier = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_SCALING_MULTIPLIER, "ScalingMultiplier");
            var valueTypeScalingMultiplier = builder.CreateValueType(PREFIX_STD_UDINT);
            valueTypeScalingMultiplier.SetDefaultValue("0");
            structCIPParamNData.AddComponent("ScalingMultiplier", PREFIX_STD_UDINT, valueTypeScalingMultiplier, stringrefScalingMultiplier);

            var stringrefScalingDivisor = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_SCALING_DIVISOR, "ScalingDivisor");
            var valueTypeScalingDivisor = builder.CreateValueType(PREFIX_STD_UDINT);
            valueTypeScalingDivisor.SetDefaultValue("0");
            structCIPParamNData.AddComponent("ScalingDivisor", PREFIX_STD_UDINT, valueTypeScalingDivisor, stringrefScalingDivisor);

            var stringrefScalingBase = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_SCALING_BASE, "ScalingBase");
            var valueTypeScalingBase = builder.CreateValueType(PREFIX_STD_UDINT);
            valueTypeScalingBase.SetDefaultValue("0");
            structCIPParamNData.AddComponent("ScalingBase", PREFIX_STD_UDINT, valueTypeScalingBase, stringrefScalingBase);

            var stringrefScalingOffset = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_SCALING_OFFSET, "ScalingOffset");
            // ScalingOffset is the only signed (DINT) numeric member; the other numeric ParamN
            // members are UDINT or UINT.
            var valueTypeScalingOffset = builder.CreateValueType(PREFIX_STD_DINT);
            valueTypeScalingOffset.SetDefaultValue("0");
            structCIPParamNData.AddComponent("ScalingOffset", PREFIX_STD_DINT, valueTypeScalingOffset, stringrefScalingOffset);

            var stringrefLinkingMultiplier = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_LINKING_MULTIPLIER, "LinkingMultiplier");
            var valueTypeLinkingMultiplier = builder.CreateValueType(PREFIX_STD_UDINT);
            valueTypeLinkingMultiplier.SetDefaultValue("0");
            structCIPParamNData.AddComponent("LinkingMultiplier", PREFIX_STD_UDINT, valueTypeLinkingMultiplier, stringrefLinkingMultiplier);

            var stringrefLinkingDivisor = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_LINKING_DIVISOR, "LinkingDivisor");
            var valueTypeLinkingDivisor = builder.CreateValueType(PREFIX_STD_UDINT);
            valueTypeLinkingDivisor.SetDefaultValue("0");
            structCIPParamNData.AddComponent("LinkingDivisor", PREFIX_STD_UDINT, valueTypeLinkingDivisor, stringrefLinkingDivisor);

            var stringrefLinkingBase = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_LINKING_BASE, "LinkingBase");
            var valueTypeLinkingBase = builder.CreateValueType(PREFIX_STD_UDINT);
            valueTypeLinkingBase.SetDefaultValue("0");
            structCIPParamNData.AddComponent("LinkingBase", PREFIX_STD_UDINT, valueTypeLinkingBase, stringrefLinkingBase);

            var stringrefLinkingOffset = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_LINKING_OFFSET, "LinkingOffset");
            var valueTypeLinkingOffset = builder.CreateValueType(PREFIX_STD_UDINT);
            valueTypeLinkingOffset.SetDefaultValue("0");
            structCIPParamNData.AddComponent("LinkingOffset", PREFIX_STD_UDINT, valueTypeLinkingOffset, stringrefLinkingOffset);

            var stringrefSupportsScaling = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_SUPPORTS_SCALING, "SupportsScaling");
            var valueTypeSupportsScaling = builder.CreateValueType(PREFIX_STD_BOOL);
            valueTypeSupportsScaling.SetDefaultValue("FALSE");
            structCIPParamNData.AddComponent("SupportsScaling", PREFIX_STD_BOOL, valueTypeSupportsScaling, stringrefSupportsScaling);

            var stringrefSupportsScalingLinks = builder.AddStringRef("en-en", CIP_PREFX_PARAMN_SUPPORTS_SCALINGLINKS, "SupportsScalingLinks");
            var valueTypeSupportsScalingLinks = builder.CreateValueType(PREFIX_STD_BOOL);
            valueTypeSupportsScalingLinks.SetDefaultValue("FALSE");
            structCIPParamNData.AddComponent("SupportsScalingLinks", PREFIX_STD_BOOL, valueTypeSupportsScalingLinks, stringrefSupportsScalingLinks);
        }

        /// <summary>
        /// Fills the connector's parameter sets for a non-chassis device. Three parameters go
        /// directly on the connector: ID 1 as a placeholder, the diagnostic string at 80 and its
        /// acknowledge at 81. A "Generic Device Parameters" section then takes the bus address
        /// parameters from 0x100, identity and keying at 0x200–0x206, BootP/StoreIP/Fillbytes at
        /// 0x220–0x222 and the inhibit-time flags at 0x207 and 0x208. Two further sections hold a
        /// connection counter and a parameter counter, both starting at 0. The identity defaults
        /// come from the parsed EDS values.
        /// </summary>
        private void CreateHostParameterSet(IBuilder7 builder, CipDevice cipDevice, IBuilderConnector7 connector)
        {
            // A chassis gets no parameters, which also keeps the null connector CreateConnector
            // returns for it from being used.
            if (cipDevice.Modular.IsChassis)
            {
                return;
            }

            IBuilderValueType valueType;
            /* make sure, ParameterSection exists (dummy) */
            IBuilderStringRef stringref = builder.AddStringRef("en-en", "Dummy1", "Dummy Parameter");
            valueType = builder.CreateValueType(PREFIX_STD_XWORD);
            valueType.SetDefaultValue("0");
            var param = (IBuilderParameter2)connector.AddParameter(1, PREFIX_STD_XWORD, stringref, valueType);
            param.SetAttributeOfflineAccess(AccessRight.None);
            param.SetAttributeDownload(true);
            param.SetAttributeFunctional(false);
            param.SetDescription(stringref);

            /* add Diag as parameter */
            stringref = builder.AddStringRef("en-en", "DiagString", "Diag String:");
            valueType = builder.CreateValueType(PREFIX_STD_STRING255);
            valueType.SetDefaultValue("");
            // Readable online only, with an empty default and DiagType.Diag; like the acknowledge
            // at 81, it sits directly on the connector, not in a section.
            var diag = (IBuilderParameter2)connector.AddParameter(80, PREFIX_STD_STRING255, stringref, valueType);
            diag.SetAttributeOfflineAccess(AccessRight.None);
            diag.SetAttributeOnlineAccess(AccessRight.R);
            diag.SetAttributeDownload(true);
            diag.SetAttributeFunctional(false);
            diag.AddCustomType(String.Empty);
            diag.SetAttributeDiag(DiagType.Diag);

            //Diagnose-De-/Acknowledge Parameter
            stringref = builder.AddStringRef(null, "DiagAck", "Diag Acknowledge");
            valueType = builder.CreateValueType(PREFIX_STD_BOOL);
            valueType.SetDefaultValue("FALSE");
            // No online or offline access; it is marked DiagType.DiagAck alongside the diagnostic
            // string at ID 80.
            var diagack = (IBuilderParameter2)connector.AddParameter(81, PREFIX_STD_BOOL, stringref, valueType);
            diagack.SetAttributeOfflineAccess(AccessRight.None);
            diagack.SetAttributeOnlineAccess(AccessRight.None);
            diagack.SetAttributeDownload(true);
            diagack.SetAttributeFunctional(false);
            diagack.AddCustomType(String.Empty);
            diagack.SetAttributeDiag(DiagType.DiagAck);
            diagack.SetDescription(stringref);

            // Every later dpSection parameter goes here, including the two inhibit-time flags
            // added after the other sections are created.
            var dpSection = connector.AddParameterSection(builder.AddStringRef("en-en", "DeviceParameters", "Generic Device Parameters"));

            /* Target Parameters */
            IBuilderStringRef stringrefIPAddress, stringrefMACAddress, stringrefVendorName, stringrefVendorCode;
            IBuilderStringRef stringrefProductType, stringrefProductCode, stringrefMajorRevision, stringrefMinorRevision;
            IBuilderStringRef stringrefBootP, stringrefStoreIP, stringrefFillbytes;
            switch (cipDevice.eType)
            {
                // EtherNet/IP targets get an IP address at 0x100 (four bytes, default
                // [192,168,0,2]) and a MAC address at 0x101 (six bytes, all zero), both editable
                // offline.
                case EDSType.ETHERNETIP:
                    /* Parameter 1:Targets IP Address */
                    stringrefIPAddress = builder.AddStringRef("en-en", "IPAddress", "IP address of Target");
                    var typeIpAddress = "std:ARRAY[0..3] OF BYTE";
                    valueType = builder.CreateValueType(typeIpAddress);
                    valueType.SetDefaultValue("[192,168,0,2]");
                    var ipAddress = (IBuilderParameter2)dpSection.AddParameter(0x100, typeIpAddress, stringrefIPAddress, valueType);
                    ipAddress.SetAttributeOfflineAccess(AccessRight.ALL);
                    ipAddress.SetAttributeDownload(true);
                    ipAddress.SetAttributeFunctional(false);
                    ipAddress.SetDescription(stringrefIPAddress);

                    /* Parameter 2:Targets MAC Address */
                    stringrefMACAddress = builder.AddStringRef("en-en", "MACAddress", "MAC address of Target");
                    var typeMacAddress = "std:ARRAY[0..5] OF BYTE";
                    valueType = builder.CreateValueType(typeMacAddress);
                    valueType.SetDefaultValue("[00,00,00,00,00,00]");
                    var macAddress = (IBuilderParameter2)dpSection.AddParameter(0x101, typeMacAddress, stringrefMACAddress, valueType);
                    macAddress.SetAttributeOfflineAccess(AccessRight.ALL);
                    macAddress.SetAttributeDownload(true);
                    macAddress.SetAttributeFunctional(false);
                    macAddress.SetDescription(stringrefMACAddress);
                    break;

                case EDSType.DEVICENET:
                    // The DeviceNet node address uses a range type limited to 0..63 with its own
                    // default of 0; the parameter at 0x100 sets its default to 1.
                    builder.AddRangeType("RangeAddress", PREFIX_STD_USINT, "0", "63", "0");

                    /* Parameter 1:Targets MAC Address (Address) */
                    var stringrefAddress = builder.AddStringRef("en-en", "MACAddress", "MAC Address");
                    valueType = builder.CreateValueType("RangeAddress");
                    valueType.SetDefaultValue("1");

                    var address = (IBuilderParameter2)dpSection.AddParameter(0x100, "RangeAddress", stringrefAddress, valueType);
                    address.SetAttributeOfflineAccess(AccessRight.ALL);
                    address.SetAttributeDownload(true);
                    address.SetAttributeFunctional(false);
                    address.SetDescription(stringrefAddress);

                    /* Parameter 2:UCMM Support (Enable) */
                    var stringrefUCMMSupport = builder.AddStringRef("en-en", "UCMM_Support", "UCMM Support");
                    valueType = builder.CreateValueType(PREFIX_STD_BOOL);
                    valueType.SetDefaultValue("TRUE");

                    // DeviceNet also gets UCMM support at 0x105 (TRUE), UCMM message group at
                    // 0x106 (3) and fragmentation timeout at 0x107 (1600, labelled in ms).
                    var ucmmSupport = (IBuilderParameter2)dpSection.AddParameter(0x105, PREFIX_STD_BOOL, stringrefUCMMSupport, valueType);
                    ucmmSupport.SetAttributeOfflineAccess(AccessRight.ALL);
                    ucmmSupport.SetAttributeDownload(true);
                    ucmmSupport.SetAttributeFunctional(false);
                    ucmmSupport.SetDescription(stringrefUCMMSupport);

                    /* Parameter 3:UCMM Message Group */
                    var stringrefUCMMMessageGroup = builder.AddStringRef("en-en", "UCMM_MessageGroup", "UCMM Message Group");
                    valueType = builder.CreateValueType(PREFIX_STD_BYTE);
                    valueType.SetDefaultValue("3");

                    var ucmmMessageGroup = (IBuilderParameter2)dpSection.AddParameter(0x106, PREFIX_STD_BYTE, stringrefUCMMMessageGroup, valueType);
                    ucmmMessageGroup.SetAttributeOfflineAccess(AccessRight.ALL);
                    ucmmMessageGroup.SetAttributeDownload(true);
                    ucmmMessageGroup.SetAttributeFunctional(false);
                    ucmmMessageGroup.SetDescription(stringrefUCMMMessageGroup);

                    /* Parameter 4:Fragmentation Timeout (ms) */
                    var stringrefFragTimeout = builder.AddStringRef("en-en", "Fragmentation_Timeout", "Fragmentation Timeout (ms)");
                    valueType = builder.CreateValueType(PREFIX_STD_WORD);
                    valueType.SetDefaultValue("1600");

                    var fragTimeout = (IBuilderParameter2)dpSection.AddParameter(0x107, PREFIX_STD_WORD, stringrefFragTimeout, valueType);
                    fragTimeout.SetAttributeOfflineAccess(AccessRight.ALL);
                    fragTimeout.SetAttributeDownload(true);
                    fragTimeout.SetAttributeFunctional(false);
                    fragTimeout.SetDescription(stringrefFragTimeout);

                    break;
            }

            /* Keying */
            var stringrefKeying = builder.AddStringRef("en-en", "Keying", "Keying");
            // Uses the Keying bit field from CreateDatatypes, which must already have run; the
            // first five checks default to TRUE and CompatibilityBit to FALSE, and the parameter
            // is readable online.
            valueType = builder.CreateValueType("Keying");
            valueType.AddElementValue("CheckDeviceType", "TRUE");
            valueType.AddElementValue("CheckVendorCode", "TRUE");
            valueType.AddElementValue("CheckProductCode", "TRUE");
            valueType.AddElementValue("CheckMajorRevision", "TRUE");
            valueType.AddElementValue("CheckMinorRevision", "TRUE");
            valueType.AddElementValue("CompatibilityBit", "FALSE");
            var keying = (IBuilderParameter2)dpSection.AddParameter(0x205, "Keying", stringrefKeying, valueType);
            keying.SetAttributeOfflineAccess(AccessRight.ALL);
            keying.SetAttributeOnlineAccess(AccessRight.R);
            keying.SetAttributeDownload(true);
            keying.SetAttributeFunctional(false);
            keying.SetDescription(stringrefKeying);

            /* Vendor Name */
            stringrefVendorName = builder.AddStringRef("en-en", "VendorName", "Vendor Name");
            valueType = builder.CreateValueType(PREFIX_STD_STRING);
            // The vendor name is wrapped in single quotes to form a STRING literal, so "Foo"
            // becomes "'Foo'".
            valueType.SetDefaultValue("'" + cipDevice.stVendName + "'");
            var parameterVendorName = (IBuilderParameter2)dpSection.AddParameter(0x206, PREFIX_STD_STRING, stringrefVendorName, valueType);
            parameterVendorName.SetAttributeOfflineAccess(AccessRight.ALL);
            parameterVendorName.SetAttributeDownload(true);
            parameterVendorName.SetAttributeFunctional(false);
            parameterVendorName.SetDescription(stringrefVendorName);

            /* Vendor Code */
            stringrefVendorCode = builder.AddStringRef("en-en", "VendorCode", "Vendor Code");
            valueType = builder.CreateValueType(PREFIX_STD_DWORD);
            // Identity values are written in decimal through ToString as DWORD defaults, unlike
            // the hex text in the identification version.
            valueType.SetDefaultValue(cipDevice.uiVendCode.ToString());
            var parameterVendorCode = (IBuilderParameter2)dpSection.AddParameter(0x200, PREFIX_STD_DWORD, stringrefVendorCode, valueType);
            parameterVendorCode.SetAttributeOfflineAccess(AccessRight.ALL);
            parameterVendorCode.SetAttributeDownload(true);
            parameterVendorCode.SetAttributeFunctional(false);
            parameterVendorCode.SetDescription(stringrefVendorCode);

            /* Product Type */
            stringrefProductType = builder.AddStringRef("en-en", "ProductType", "Product Type");
            valueType = builder.CreateValueType(PREFIX_STD_DWORD);
            valueType.SetDefaultValue(cipDevice.uiProdType.ToString());
            var parameterProductType = (IBuilderParameter2)dpSection.AddParameter(0x201, PREFIX_STD_DWORD, stringrefProductType, valueType);
            parameterProductType.SetAttributeOfflineAccess(AccessRight.ALL);
            parameterProductType.SetAttributeDownload(true);
            parameterProductType.SetAttributeFunctional(false);
            parameterProductType.SetDescription(stringrefProductType);

            /* Product Code */
            stringrefProductCode = builder.AddStringRef("en-en", "ProductCode", "Product Code");
            valueType = builder.CreateValueType(PREFIX_STD_DWORD);
            valueType.SetDefaultValue(cipDevice.uiProdCode.ToString());
            var parameterProductCode = (IBuilderParameter2)dpSection.AddParameter(0x202, PREFIX_STD_DWORD, stringrefProductCode, valueType);
            parameterProductCode.SetAttributeOfflineAccess(AccessRight.ALL);
            parameterProductCode.SetAttributeDownload(true);
            parameterProductCode.SetAttributeFunctional(false);
            parameterProductCode.SetDescription(stringrefProductCode);

            /* Major Revision */
            stringrefMajorRevision = builder.AddStringRef("en-en", "MajorRevision", "Major Revision");
            valueType = builder.CreateValueType(PREFIX_STD_DWORD);
            valueType.SetDefaultValue(cipDevice.uiMajRev.ToString());
            var parameterMajorRevision = (IBuilderParameter2)dpSection.AddParameter(0x203, PREFIX_STD_DWORD, stringrefMajorRevision, valueType);
            parameterMajorRevision.SetAttributeOfflineAccess(AccessRight.ALL);
            parameterMajorRevision.SetAttributeDownload(true);
            parameterMajorRevision.SetAttributeFunctional(false);
            parameterMajorRevision.SetDescription(stringrefMajorRevision);

            /* Minor Revision */
            stringrefMinorRevision = builder.AddStringRef("en-en", "MinorRevision", "Minor Revision");
            valueType = builder.CreateValueType(PREFIX_STD_DWORD);
            valueType.SetDefaultValue(cipDevice.uiMinRev.ToString());
            var parameterMinorRevision = (IBuilderParameter2)dpSection.AddParameter(0x204, PREFIX_STD_DWORD, stringrefMinorRevision, valueType);
            parameterMinorRevision.SetAttributeOfflineAccess(AccessRight.ALL);
            parameterMinorRevision.SetAttributeDownload(true);
            parameterMinorRevision.SetAttributeFunctional(false);
            parameterMinorRevision.SetDescription(stringrefMinorRevision);

            /* BootP */
            stringrefBootP = builder.AddStringRef("en-en", "BootP", "BootP");
            valueType = builder.CreateValueType(PREFIX_STD_BOOL);
            valueType.SetDefaultValue("FALSE");
            // BootP, StoreIP and Fillbytes are added for both buses, each defaulting to FALSE.
            var parameterBootP = (IBuilderParameter2)dpSection.AddParameter(0x220, PREFIX_STD_BOOL, stringrefBootP, valueType);
            parameterBootP.SetAttributeOfflineAccess(AccessRight.ALL);
            parameterBootP.SetAttributeDownload(true);
            parameterBootP.SetAttributeFunctional(false);
            parameterBootP.SetDescription(stringrefBootP);

            /* StoreIP */
            stringrefStoreIP = builder.AddStringRef("en-en", "StoreIP", "StoreIP");
            valueType = builder.CreateValueType(PREFIX_STD_BOOL);
            valueType.SetDefaultValue("FALSE");
            var parameterStoreIP = (IBuilderParameter2)dpSection.AddParameter(0x221, PREFIX_STD_BOOL, stringrefStoreIP, valueType);
            parameterStoreIP.SetAttributeOfflineAccess(AccessRight.ALL);
            parameterStoreIP.SetAttributeDownload(true);
            parameterStoreIP.SetAttributeFunctional(false);
            parameterStoreIP.SetDescription(stringrefStoreIP);

            /* Fillbytes */
            stringrefFillbytes = builder.AddStringRef("en-en", "Fillbytes", "Fillbytes");
            valueType = builder.CreateValueType(PREFIX_STD_BOOL);
            valueType.SetDefaultValue("FALSE");
            var parameterFillbytes = (IBuilderParameter2)dpSection.AddParameter(0x222, PREFIX_STD_BOOL, stringrefFillbytes, valueType);
            parameterFillbytes.SetAttributeOfflineAccess(AccessRight.ALL);
            // Fillbytes is the only parameter in this method with download turned off.
            parameterFillbytes.SetAttributeDownload(false);
            parameterFillbytes.SetAttributeFunctional(false);
            parameterFillbytes.SetDescription(stringrefFillbytes);

            // The braces below only scope the counter's locals; the section stays on the
            // connector.
            IBuilderStringRef stringrefConnectionsSection = builder.AddStringRef("en-en", "Connections", "Device connections");
            IBuilderParameterSection connectionsSection = connector.AddParameterSection(stringrefConnectionsSection);
            {
                /* Number of Connections = 0*/
                var stringrefNumberOfConnections = builder.AddStringRef("en-en", "NumberOfConnections", "Number of Connections");
                valueType = builder.CreateValueType(PREFIX_STD_DWORD);
                valueType.SetDefaultValue("0");
                // The ID is 0x1000 << 16 = 0x10000000 (268435456); the counter is read-only
                // offline and defaults to 0.
                var parameterNumberOfConnections = (IBuilderParameter2)connectionsSection.AddParameter(0x1000 << 16, PREFIX_STD_DWORD, stringrefNumberOfConnections, valueType);
                parameterNumberOfConnections.SetAttributeOfflineAccess(AccessRight.R);
                parameterNumberOfConnections.SetAttributeDownload(true);
                parameterNumberOfConnections.SetAttributeFunctional(false);
                parameterNumberOfConnections.SetDescription(stringrefNumberOfConnections);
            }

            var stringrefParametersSection = builder.AddStringRef("en-en", "ParameterSection", "Device parameters");
            IBuilderParameterSection parameterSection = connector.AddParameterSection(stringrefParametersSection);
            var stringrefNumberOfParameters = builder.AddStringRef("en-en", "NumberOfParameters", "Number of Parameters");
            valueType = builder.CreateValueType(PREFIX_STD_DWORD);
            valueType.SetDefaultValue("0");
            // The ID is 0x2000 << 16 = 0x20000000 (536870912); like the connection counter, it is
            // read-only offline and starts at 0.
            var parameterNumberOfParameters = (IBuilderParameter2)parameterSection.AddParameter(0x2000 << 16, PREFIX_STD_DWORD, stringrefNumberOfParameters, valueType);
            parameterNumberOfParameters.SetAttributeOfflineAccess(AccessRight.R);
            parameterNumberOfParameters.SetAttributeDownload(true);
            parameterNumberOfParameters.SetAttributeFunctional(false);
            parameterNumberOfParameters.SetDescription(stringrefNumberOfParameters);

            var stringrefSupportsInhibitTimeMs = builder.AddStringRef("en-en", "SupportsInhibitTimeMs", "SupportsInhibitTimeMs");
            valueType = builder.CreateValueType(PREFIX_STD_BOOL);
            // The default is the device's InhibitTimePitMs text in upper case, so a value that
            // prints as True becomes TRUE, matching the BOOL literals used elsewhere. These two
            // flags get no description string.
            valueType.SetDefaultValue(cipDevice.InhibitTimePitMs.ToString().ToUpperInvariant());
            var parameterSupportsInhibitTimeMs = (IBuilderParameter2)dpSection.AddParameter(0x207, PREFIX_STD_BOOL, stringrefSupportsInhibitTimeMs, valueType);
            parameterSupportsInhibitTimeMs.SetAttributeOfflineAccess(AccessRight.R);
            parameterSupportsInhibitTimeMs.SetAttributeDownload(true);
            parameterSupportsInhibitTimeMs.SetAttributeFunctional(false);

            var stringrefSupportsInhibitTimeUsec = builder.AddStringRef("en-en", "SupportsInhibitTimeUsec", "SupportsInhibitTimeUsec");
            valueType = builder.CreateValueType(PREFIX_STD_BOOL);
            valueType.SetDefaultValue(cipDevice.InhibitTimePitUsec.ToString().ToUpperInvariant());
            var parameterSupportsInhibitTimeUsec = (IBuilderParameter2)dpSection.AddParameter(0x208, PREFIX_STD_BOOL, stringrefSupportsInhibitTimeUsec, valueType);
            parameterSupportsInhibitTimeUsec.SetAttributeOfflineAccess(AccessRight.R);
            parameterSupportsInhibitTimeUsec.SetAttributeDownload(true);
            parameterSupportsInhibitTimeUsec.SetAttributeFunctional(false);
        }

        /// <summary>
        /// Creates the single bus connector for a non-chassis device, or returns null for a chassis
        /// or an unknown bus type. A slot adapter is created first and passed to AddConnector, and
        /// the connector type (101 or 49) matches the identification type. Both buses then get the
        /// same settings: master role, not explicit, host path -1, connector ID 0 and no extended
        /// driver info.
        /// </summary>
        private static IBuilderConnector7 CreateConnector(IBuilder7 builder, CipDevice cipDevice, IBuilderDevice2 device)
        {
            if (cipDevice.Modular.IsChassis)
            {
                return null;
            }

            IBuilderConnector7 connector;
            IBuilderSlotAdapter slotAdapter = device.CreateSlotAdapter(1, false);
            switch (cipDevice.eType)
            {
                case EDSType.ETHERNETIP:
                    connector = (IBuilderConnector7)device.AddConnector(101, INTERFACE_COMMON_ETHERNETIP_SCANNER, slotAdapter);
                    var stringrefEtherNetIp = builder.AddStringRef("en-en", "EtherNetIP", "EtherNet/IP");
                    connector.SetInterfaceName(stringrefEtherNetIp);
                    break;

                case EDSType.DEVICENET:
                    connector = (IBuilderConnector7)device.AddConnector(49, INTERFACE_COMMON_DEVICENET, slotAdapter);
                    var stringrefDeviceNet = builder.AddStringRef("en-en", "DeviceNet", "DeviceNet");
                    connector.SetInterfaceName(stringrefDeviceNet);
                    break;

                default:
                    return null;
            }
            connector.SetConnectorRole(ConnectorRole.Master);
            connector.SetExplicit(false);
            connector.SetHostPath(-1);
            connector.SetConnectorId(0);
            connector.SetExtendedDriverInfo(false);

            return connector;
        }

        /// <summary>
        /// Defines StructEthernetIPConnection with 16 members. Defaults are RPI 100, OT and TO
        /// connection parameters 18432, transport type 1, connection flags 1024, and 0 for every
        /// other member.
        /// </summary>
        private static void CreateEthernetIpTypes(IBuilder7 builder)
        {
            var structEthernetIPConnection = builder.AddStructType("StructEthernetIPConnection");
            // One "unit_us" string serves the three time members that call SetUnit: RPI and the
            // two transmission inhibit times.
            var unit = builder.AddStringRef("en-en", "unit_us", "µs");

            var stringRefNumber = builder.AddStringRef("en-en", ETHERNETIP_PREFX_PARAMETER_CONNECTIONNUMBER, ETHERNETIP_NAME_CONNECTIONNUMBER);
            var valueTypeNumber = builder.CreateValueType(PREFIX_STD_WORD);
            valueTypeNumber.SetDefaultValue("0");
            structEthernetIPConnection.AddComponent("ConnectionNumber", PREFIX_STD_WORD, valueTypeNumber, stringRefNumber);

            var stringRefRPI = builder.AddStringRef("en-en", ETHERNETIP_PREFX_PARAMETER_RPI, ETHERNETIP_NAME_RPI);
            var valueTypeRPI = builder.CreateValueType(PREFIX_STD_DWORD);
            valueTypeRPI.SetDefaultValue("100");
            // SetUnit is chained on the component that AddComponent returns, attaching the unit to
            // that member only.
            structEthernetIPConnection.AddComponent("RPI", PREFIX_STD_DWORD, valueTypeRPI, stringRefRPI).SetUnit(unit);

            var stringRefTimeoutMultiplier = builder.AddStringRef("en-en", ETHERNETIP_PREFX_PARAMETER_TIMEOUTMULTIPLIER, ETHERNETIP_NAME_TIMEOUTMULTIPLIER);
            var valueTypeTimeoutMultiplier = builder.CreateValueType(PREFIX_STD_BYTE);
            valueTypeTimeoutMultiplier.SetDefaultValue("0");
            structEthernetIPConnection.AddComponent("TimeoutMultiplier", PREFIX_STD_BYTE, valueTypeTimeoutMultiplier, stringRefTimeoutMultiplier);

            var stringRefApplicationType = builder.AddStringRef("en-en", ETHERNETIP_PREFX_PARAMETER_APPLICATIONTYPE, ETHERNETIP_NAME_APPLICATIONTYPE);
            var valueTypeApplicationType = builder.CreateValueType(PREFIX_STD_BYTE);
            valueTypeApplicationType.SetDefaultValue("0");
            structEthernetIPConnection.AddComponent("ApplicationType", PREFIX_STD_BYTE, valueTypeApplicationType, stringRefApplicationType);

            var stringRefOTConnectionParams = builder.AddStringRef("en-en", ETHERNETIP_PREFX_PARAMETER_OTCONNECTIONPARAMS, ETHERNETIP_NAME_OTCONNECTIONPARAMS);
            var valueTypeOTConnectionParams = builder.CreateValueType(PREFIX_STD_WORD);
            // The OT and TO parameters share the default 18432, while their large variants near
            // the end default to 0.
            valueTypeOTConnectionParams.SetDefaultValue("18432");
            structEthernetIPConnection.AddComponent("OTConnectionParams", PREFIX_STD_WORD, valueTypeOTConnectionParams, stringRefOTConnectionParams);

            var stringRefTOConnectionParams = builder.AddStringRef("en-en", ETHERNETIP_PREFX_PARAMETER_TOCONNECTIONPARAMS, ETHERNETIP_NAME_TOCONNECTIONPARAMS);
            var valueTypeTOConnectionParams = builder.CreateValueType(PREFIX_STD_WORD);
            valueTypeTOConnectionParams.SetDefaultValue("18432");
            structEthernetIPConnection.AddComponent("TOConnectionParams", PREFIX_STD_WORD, valueTypeTOConnectionParams, stringRefTOConnectionParams);

            var stringRefTransportType = builder.AddStringRef("en-en", ETHERNETIP_PREFX_PARAMETER_TRANSPORTTYPE, ETHERNETIP_NAME_TRANSPORTTYPE);
            var valueTypeTransportType = builder.CreateValueType(PREFIX_STD_BYTE);
            valueTypeTransportType.SetDefaultValue("1");
            structEthernetIPConnection.AddComponent("TransportType", PREFIX_STD_BYTE, valueTypeTransportType, stringRefTransportType);

            var stringRefInhibitScanner = builder.AddStringRef("en-en", ETHERNETIP_PREFX_PARAMETER_TRANSMISSIONINHIBITSCANNER, ETHERNETIP_NAME_TRANSMISSIONINHIBITSCANNER);
            var valueTypeInhibitScanner = builder.CreateValueType(PREFIX_STD_DWORD);
            valueTypeInhibitScanner.SetDefaultValue("0");
            structEthernetIPConnection.AddComponent("TransmissionInhibitTimeScanner", PREFIX_STD_DWORD, valueTypeInhibitScanner, stringRefInhibitScanner).SetUnit(unit);

            var stringRefDummy = builder.AddStringRef("en-en", ETHERNETIP_PREFX_PARAMETER_DUMMY, ETHERNETIP_NAME_DUMMY);
            var valueTypeDummy = builder.CreateValueType(PREFIX_STD_BYTE);
            valueTypeDummy.SetDefaultValue("0");
            structEthernetIPConnection.AddComponent("Dummy", PREFIX_STD_BYTE, valueTypeDummy, stringRefDummy);

            var stringRefConnectionFlags = builder.AddStringRef("en-en", ETHERNETIP_PREFX_PARAMETER_CONNECTIONFLAGS, ETHERNETIP_NAME_CONNECTIONFLAGS);
            var valueTypeConnectionFlags = builder.CreateValueType(PREFIX_STD_WORD);
            valueTypeConnectionFlags.SetDefaultValue("1024");
            structEthernetIPConnection.AddComponent("ConnectionFlags", PREFIX_STD_WORD, valueTypeConnectionFlags, stringRefConnectionFlags);

            var stringRefConnectionPathSize = builder.AddStringRef("en-en", ETHERNETIP_PREFX_PARAMETER_CONNECTIONPATHSIZE, ETHERNETIP_NAME_CONNECTIONPATHSIZE);
            var valueTypeConnectionPathSize = builder.CreateValueType(PREFIX_STD_DWORD);
            valueTypeConnectionPathSize.SetDefaultValue("0");
            structEthernetIPConnection.AddComponent("ConnectionPathSize", PREFIX_STD_WORD, valueTypeConnectionPathSize, stringRefConnectionPathSize);

            var stringRefConfig1Size = builder.AddStringRef("en-en", ETHERNETIP_PREFX_PARAMETER_CONFIG1SIZE, ETHERNETIP_NAME_CONFIG1SIZE);
            var valueTypeConfig1Size = builder.CreateValueType(PREFIX_STD_DWORD);
            valueTypeConfig1Size.SetDefaultValue("0");
            structEthernetIPConnection.AddComponent("Config1Size", PREFIX_STD_WORD, valueTypeConfig1Size, stringRefConfig1Size);

            var stringRefConfig2Size = builder.AddStringRef("en-en", ETHERNETIP_PREFX_PARAMETER_CONFIG2SIZE, ETHERNETIP_NAME_CONFIG2SIZE);
            var valueTypeConfig2Size = builder.CreateValueType(PREFIX_STD_DWORD);
            valueTypeConfig2Size.SetDefaultValue("0");
            structEthernetIPConnection.AddComponent("Config2Size", PREFIX_STD_WORD, valueTypeConfig2Size, stringRefConfig2Size);

            var stringRefInhibitTarget = builder.AddStringRef("en-en", ETHERNETIP_PREFX_PARAMETER_TRANSMISSIONINHIBITTARGET, ETHERNETIP_NAME_TRANSMISSIONINHIBITTARGET);
            var valueTypeInhibitTarget = builder.CreateValueType(PREFIX_STD_DWORD);
            valueTypeInhibitTarget.SetDefaultValue("0");
            structEthernetIPConnection.AddComponent("TransmissionInhibitTimeTarget", PREFIX_STD_DWORD, valueTypeInhibitTarget, stringRefInhibitTarget).SetUnit(unit);

            var stringRefLargeOTConnectionParams = builder.AddStringRef("en-en", ETHERNETIP_PREFX_PARAMETER_LARGE_OTCONNECTIONPARAMS, ETHERNETIP_NAME_LARGE_OTCONNECTIONPARAMS);
            var valueTypeLargeOTConnectionParams = builder.CreateValueType(PREFIX_STD_DWORD);
            valueTypeLargeOTConnectionParams.SetDefaultValue("0");
            structEthernetIPConnection.AddComponent("LargeOTConnectionParams", PREFIX_STD_DWORD, valueTypeLargeOTConnectionParams, stringRefLargeOTConnectionParams);

            var stringRefLargeTOConnectionParams = builder.AddStringRef("en-en", ETHERNETIP_PREFX_PARAMETER_LARGE_TOCONNECTIONPARAMS, ETHERNETIP_NAME_LARGE_TOCONNECTIONPARAMS);
            var valueTypeLargeTOConnectionParams = builder.CreateValueType(PREFIX_STD_DWORD);
            valueTypeLargeTOConnectionParams.SetDefaultValue("0");
            structEthernetIPConnection.AddComponent("LargeTOConnectionParams", PREFIX_STD_DWORD, valueTypeLargeTOConnectionParams, stringRefLargeTOConnectionParams);
        }

        /// <summary>
        /// Defines three DeviceNet structs. StructDeviceNetConnection holds RPI (default 75000),
        /// production inhibit time 0, acknowledge timer 1, connection type 32, watchdog action 0
        /// and UseOutputBit FALSE. StructDeviceNetConnectionEntry holds Enable, PathSize and Size,
        /// and StructDeviceNetConfigAssemblyInfo holds ConfigSize and ConfigPathSize. None of their
        /// members gets a unit.
        /// </summary>
        private static void CreateDeviceNetTypes(IBuilder7 builder)
        {
            var structDeviceNetConnection = builder.AddStructType("StructDeviceNetConnection");

            var stringRefRPI = builder.AddStringRef("en-en", DEVICENET_PREFX_CONNECTION_RPI, ETHERNETIP_NAME_RPI);
            var valueTypeRPI = builder.CreateValueType(PREFIX_STD_UDINT);
            valueTypeRPI.SetDefaultValue("75000");
            structDeviceNetConnection.AddComponent("RPI", PREFIX_STD_UDINT, valueTypeRPI, stringRefRPI);

            var stringRefInhibitTime = builder.AddStringRef("en-en", DEVICENET_PREFX_CONNECTION_INHIBITTIME, DEVICENET_NAME_INHIBITTIME);
            var valueTypeInhibitTime = builder.CreateValueType(PREFIX_STD_UINT);
            valueTypeInhibitTime.SetDefaultValue("0");
            structDeviceNetConnection.AddComponent("ProductionInhibitTime", PREFIX_STD_UINT, valueTypeInhibitTime, stringRefInhibitTime);

            var stringrefAckTimer = builder.AddStringRef("en-en", DEVICENET_PREFX_CONNECTION_ACKTIMER, DEVICENET_NAME_ACKTIMER);
            var valueTypeAckTimer = builder.CreateValueType(PREFIX_STD_UINT);
            valueTypeAckTimer.SetDefaultValue("1");
            structDeviceNetConnection.AddComponent("AcknowledgeTimer", PREFIX_STD_UINT, valueTypeAckTimer, stringrefAckTimer);

            var stringRefConnectionType = builder.AddStringRef("en-en", DEVICENET_PREFX_CONNECTION_CONNECTIONTYPE, DEVICENET_NAME_CONNECTIONTYPE);
            var valueTypeConnectionType = builder.CreateValueType(PREFIX_STD_BYTE);
            valueTypeConnectionType.SetDefaultValue("32");
            structDeviceNetConnection.AddComponent("ConnectionType", PREFIX_STD_BYTE, valueTypeConnectionType, stringRefConnectionType);

            var stringRefTimeoutAction = builder.AddStringRef("en-en", DEVICENET_PREFX_CONNECTION_TIMEOUTACTION, DEVICENET_NAME_TIMEOUTACTION);
            var valueTypeTimeoutAction = builder.CreateValueType(PREFIX_STD_USINT);
            valueTypeTimeoutAction.SetDefaultValue("0");
            structDeviceNetConnection.AddComponent("WatchdogTimeoutAction", PREFIX_STD_USINT, valueTypeTimeoutAction, stringRefTimeoutAction);

            var stringRefOutputBit = builder.AddStringRef("en-en", DEVICENET_PREFX_CONNECTION_USE_OUTPUTBIT, DEVICENET_NAME_USEOUTPUTBIT);
            var valueTypeOutputBit = builder.CreateValueType(PREFIX_STD_BOOL);
            valueTypeOutputBit.SetDefaultValue("FALSE");
            structDeviceNetConnection.AddComponent("UseOutputBit", PREFIX_STD_BOOL, valueTypeOutputBit, stringRefOutputBit);

            // Enable defaults to FALSE; PathSize and Size are UINT and default to 0.
            var structConnectionEntryData = builder.AddStructType("StructDeviceNetConnectionEntry");

            var stringRefEnable = builder.AddStringRef("en-en", DEVICENET_PREFX_CONNECTIONENTRY_ENABLE, DEVICENET_NAME_ENABLE);
            var valueTypeEnable = builder.CreateValueType(PREFIX_STD_BOOL);
            valueTypeEnable.SetDefaultValue("FALSE");
            structConnectionEntryData.AddComponent("Enable", PREFIX_STD_BOOL, valueTypeEnable, stringRefEnable);

            var stringrefPathSize = builder.AddStringRef("en-en", DEVICENET_PREFX_CONNECTIONENTRY_PATHSIZE, DEVICENET_NAME_PATHSIZE);
            var valueTypePathSize = builder.CreateValueType(PREFIX_STD_UINT);
            valueTypePathSize.SetDefaultValue("0");
            structConnectionEntryData.AddComponent("PathSize", PREFIX_STD_UINT, valueTypePathSize, stringrefPathSize);

            var stringrefSize = builder.AddStringRef("en-en", DEVICENET_PREFX_CONNECTIONENTRY_SIZE, DEVICENET_NAME_SIZE);
            var valueTypeSize = builder.CreateValueType(PREFIX_STD_UINT);
            valueTypeSize.SetDefaultValue("0");
            structConnectionEntryData.AddComponent("Size", PREFIX_STD_UINT, valueTypeSize, stringrefSize);

            // The type name equals DEVICENET_PREFX_STRUCTCONFIGINFO, the prefix of its two member
            // IDs.
            var structConnectionConfigInfoData = builder.AddStructType("StructDeviceNetConfigAssemblyInfo");

            var stringrefConfigSize = builder.AddStringRef("en-en", DEVICENET_PREFX_CONFIGINFO_CONFIGSIZE, DEVICENET_NAME_CONFIGSIZE);
            var valueTypeConfigSize = builder.CreateValueType(PREFIX_STD_UINT);
            valueTypeConfigSize.SetDefaultValue("0");
            structConnectionConfigInfoData.AddComponent("ConfigSize", PREFIX_STD_UINT, valueTypeConfigSize, stringrefConfigSize);

            var stringrefConfigPathSize = builder.AddStringRef("en-en", DEVICENET_PREFX_CONFIGINFO_PATHSIZE, DEVICENET_NAME_CONFIGPATHSIZE);
            var valueTypeConfigPathSize = builder.CreateValueType(PREFIX_STD_UINT);
            valueTypeConfigPathSize.SetDefaultValue("0");
            structConnectionConfigInfoData.AddComponent("ConfigPathSize", PREFIX_STD_UINT, valueTypeConfigPathSize, stringrefConfigPathSize);
        }

        /// <summary>
        /// Returns a reference named after stFile's file name only, or null when stFile is null or
        /// AuthFile.Exists reports it missing. The existence check uses the full path, but the
        /// reference records just the name in the local file namespace.
        /// </summary>
        private static IBuilderFileRef BuildDeviceIcon(IBuilder _builder, string stFile)
        {
            if (stFile == null || !AuthFile.Exists(stFile))
            {
                return null;
            }

            string stID = FILEID_DEVICEICON;
            string stName = System.IO.Path.GetFileName(stFile);

            return _builder.AddFileRef("", PREFIX_LOCAL, stID, stName);
        }
        #endregion

        #region IDeviceDescriptionConverterMessages implementation

        /// <summary>
        /// Returns the live list, not a copy; Import clears it when it starts, so a caller holding
        /// this reference sees older messages vanish on the next import.
        /// </summary>
        public List<ConverterMessage> Messages
        {
            get
            {
                return _lConverterMessage;
            }
        }

        #endregion
    }
}
