/*
 * Turns a parsed GSD device description into one or more device descriptions built through the
 * platform's description builder. Import parses the stream into a GsdFile, checks it, creates the
 * user-parameter factory and then creates the station's devices. For a slave station it fills one
 * builder with the device, its DP connector, parameters, diagnosis types and one module device per
 * GSD module; modules for which the external converters return files also get a separate
 * logical-device builder. All builders are kept in one list, which callers read through
 * DeviceDescriptionCount and GetDeviceDescription. Import must run first: it resets the builder
 * list, the error log and the external converters that CreateLogicalDevice and CleanUp later use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter;
using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter.Config;


namespace PELTELOR.ElreVia.DeviceEditorProfibus {
	/// <summary>
	/// Converter for GSD files
	/// </summary>
	[TypeGuid("{C250D992-E487-4b8d-9B38-1CC94C504684}")]
	public partial class GsdDeviceDescriptionConverter : IDeviceDescriptionConverter3, IDeviceDescriptionConverterMessages {
		/// <summary>
		/// Namespace prefixes. PREFIX_LOCAL is set as the strings, types and files namespace of
		/// every builder created here. PREFIX_DPMODULE starts the interface names that pair a
		/// slave's module connectors with its module devices, and PREFIX_COMMON starts the common
		/// interface and file keys below.
		/// </summary>
		public static readonly string PREFIX_DPMODULE = "DP-Module";
		public static readonly string PREFIX_COMMON = "Common";
		public static readonly string PREFIX_LOCAL = "local";
		
		/// <summary>
		/// Connector interface names. INTERFACE_COMMON_DP evaluates to "Common.DP" and is the
		/// interface of the slave's own DP connector.
		/// </summary>
		public static readonly string INTERFACE_DP = "DP";
		public static readonly string INTERFACE_PCI = "PCI";
		public static readonly string INTERFACE_DP_MODULE = "DP-Module";
		public static readonly string INTERFACE_COMMON_DP = PREFIX_COMMON + "." + INTERFACE_DP;
		public static readonly string INTERFACE_COMMON_PCI = PREFIX_COMMON + "." + INTERFACE_PCI;
		
		/// <summary>
		/// Keys under which the display names below are registered as string references; each key
		/// equals the matching interface name.
		/// </summary>
		public static readonly string INTERFACEID_DP = INTERFACE_DP;
		public static readonly string INTERFACEID_PCI = INTERFACE_PCI;
		public static readonly string INTERFACEID_DP_MODULE = INTERFACE_DP_MODULE;
		
		/// <summary>
		/// Display names shown for the DP connector and for the module connectors.
		/// </summary>
		public static readonly string INTERFACENAME_DP = "Profibus DP";
		public static readonly string INTERFACENAME_PCI = "PCI-Bus";
		public static readonly string INTERFACENAME_DP_MODULE = INTERFACE_DP_MODULE;
		
		/// <summary>
		/// File identifiers for builder file references. Module devices append ".&lt;reference&gt;"
		/// to the two safety identifiers, so several modules in one builder get distinct file ids.
		/// </summary>
		public static readonly string FILEID_NATIVEDESCRIPTION = "NativeDescription";
		public static readonly string FILEID_SAFETYIPARDESCRIPTION = "SafetyIParDescription";
		public static readonly string FILEID_SAFETYIPARDESCRIPTION_CRC = "SafetyIParDescriptionCRC";
		public static readonly string FILEID_DEVICEIMAGE = "DeviceImage";
		public static readonly string FILEID_DEVICEICON = "DeviceIcon";

		/// <summary>
		/// Keys under which file references are attached to a device info; FILEKEY_COMMON_DP
		/// evaluates to "Common.File.DP.NativeDescription". CreateLogicalDevice also appends each
		/// external converter key to FILEKEY_COMMON_FILE.
		/// </summary>
		public static readonly string FILEKEY_COMMON_FILE = PREFIX_COMMON + ".File.";
		public static readonly string FILEKEY_COMMON_DP = FILEKEY_COMMON_FILE + INTERFACE_DP + "." + FILEID_NATIVEDESCRIPTION;
		public static readonly string FILEKEY_COMMON_SAFETYIPAR = FILEKEY_COMMON_FILE + FILEID_SAFETYIPARDESCRIPTION;
		public static readonly string FILEKEY_COMMON_SAFETYIPAR_CRC = FILEKEY_COMMON_FILE + FILEID_SAFETYIPARDESCRIPTION_CRC;

		/// <summary>
		/// File name endings of the safety iParameter description and of its checksum file; for
		/// "abc.gsd" the slave looks for "abc.ipar.sdd.xml" and "abc.ipar.sdd.xml.crc" in the GSD
		/// file's folder.
		/// </summary>
		internal static readonly string EXT_SDDXML = "sdd.xml";
		internal static readonly string EXT_CRC = "crc";
		internal static readonly string EXT_IPARSDDXML = "ipar." + EXT_SDDXML;

		/// <summary>
		/// State of the current import. Import replaces the file, name and helpers each time, so
		/// one converter instance only ever describes the most recently imported file.
		/// </summary>
		private GsdFile _gsdfile;
		private string _streamName;
		/// <summary>
		/// Shared by GsdFile, GsdCheck and UserPrmDataFactory; errors from creating module logical
		/// devices are added to it as well instead of being thrown.
		/// </summary>
		private readonly ErrorLog _errorlog = new ErrorLog();
		private GsdDefaultsUtility _gsdutil;
		/// <summary>
		/// Builders in creation order; the index into this list is what GetDeviceDescription takes.
		/// For a slave the slave builder is added first, then one builder for each module whose
		/// logical device CreateLogicalDevice creates.
		/// </summary>
		private readonly ArrayList _devdescbuilders = new ArrayList();
		/// <summary>
		/// Created during Import after the check step and null before the first Import; slave and
		/// module creation read the user and F parameter bytes from it.
		/// </summary>
		private UserPrmDataFactory _usrPrmFactory = null;

		/// <summary>
		/// Messages hands out this list itself, so callers see and can change the live collection
		/// rather than a copy.
		/// </summary>
		private readonly List<ConverterMessage> _messages = new List<ConverterMessage>();
		/// <summary>
		/// Starts as an empty list, so CleanUp before any Import calls nothing; Import replaces it
		/// with a fresh set each time.
		/// </summary>
		private IEnumerable<IExternalConverter> _externalConverters = new List<IExternalConverter>();

		/// <summary>
		/// Identity of a logical device made by CreateLogicalDevice, returned to
		/// CreateGsdModuleDevice so the module can register it as its matching and dependent
		/// device.
		/// </summary>
		private class DeviceID {
			internal string id;
			internal string version;
			internal int type;
		}

		public List<ConverterMessage> Messages {
			get { return _messages; }
		}

		/// <summary>
		/// Only valid after Import has created the factory; until then it returns null.
		/// </summary>
		internal UserPrmDataFactory UsrPrmFactory {
			get { return _usrPrmFactory; }
		}
		/*******************************************************************************************/

		public bool Import(Stream stream, string stStreamName) {
			// Import without a notification handler, so a GsdException only shows up as a false
			// result.
			return Import(stream, stStreamName, null);
		}
		/********************************************************************************************/

		public bool Import(System.IO.Stream stream, string stStreamName, DeviceConverterNotificationHandler handler) {
			// Both lists are cleared first so errors and builders of an earlier import are not
			// mixed into this one.
			_errorlog.Clear();
			_devdescbuilders.Clear();
			// The GsdFile writes its parse errors into the same error log that the check and
			// factory use.
			_gsdfile = new GsdFile(stream, stStreamName, _errorlog);
			// The GsdFile reports converter messages back through this instance, which implements
			// IDeviceDescriptionConverterMessages.
			_gsdfile.DevdescConverterMessages = this;
			_streamName = stStreamName;
			// External converters are recreated for every import; CreateLogicalDevice asks each of
			// them for files and CleanUp releases them.
			_externalConverters = APEnvironment.CreateExternalConverters();
			try {
				// The order matters: the file is parsed before the defaults utility, the check and
				// the factory are built from it, and devices are created only after all of them
				// exist.
				_gsdfile.Import();
				_gsdutil = new GsdDefaultsUtility(_gsdfile);
				GsdCheck gsdcheck = new GsdCheck(_gsdfile, _errorlog);
				gsdcheck.Check();
				_usrPrmFactory = new UserPrmDataFactory(_gsdfile, _errorlog);
				CreateGsdDevices();

			} catch (GsdException ex) {
				// A GsdException becomes a notification naming the stream. Builders added before
				// the exception stay in the list, and without a handler the caller only sees
				// false.
				string stNotificationText = Strings.InvalidGSD + ex.Message;
				DeviceConverterNotificationEventArgs args = new DeviceConverterNotificationEventArgs(stStreamName, stNotificationText);
				if (handler != null) {
					handler(this, args);
				}
				return false;
			} catch (System.Exception ex) {
				// Any other exception leaves Import and reaches the caller.
				throw ex;
			}
			return true;
		}
		/********************************************************************************************/

		public void CleanUp() {
			// Releases the external converters of the latest Import; converters from earlier
			// imports were already replaced.
			foreach (IExternalConverter extconv in _externalConverters) {
				extconv.CleanUp();
			}
		}
		/********************************************************************************************/

		#region IDeviceDescriptionConverter
		/********************************************************************************************/

		public int DeviceDescriptionCount {
			// Equals the number of builders created by the last Import, including the
			// logical-device builders added for modules.
			get { return _devdescbuilders.Count; }
		}

		public string GetDeviceDescription(int nIndex, Stream stream) {
			// Valid indexes run from 0 to count minus 1; with three builders, 3 or -1 throws.
			if (nIndex < 0 || nIndex >= _devdescbuilders.Count) throw new ArgumentOutOfRangeException("nIndex", nIndex, "Index out of range");
			DeviceObject.DeviceDescriptionBuilder.IBuilder builder = (DeviceObject.DeviceDescriptionBuilder.IBuilder)_devdescbuilders[nIndex];
			// The builder writes its description into the caller's stream; the method returns null
			// in every case.
			builder.BuildDeviceDescription(stream);
			return null;
		}
		#endregion

		#region IBuild
		/********************************************************************************************/

		internal static string BuildDeviceId(long lIdentNumber, string gsdFileName, string gsdFileModelName) {
			System.Text.StringBuilder deviceId = new System.Text.StringBuilder();
			deviceId.AppendFormat("{0:D}.", lIdentNumber);
			deviceId.Append(System.IO.Path.GetFileNameWithoutExtension(gsdFileName).Replace(".", " . "));
			deviceId.Append(".");
			deviceId.Append(gsdFileModelName.Replace(".", " . "));
			return deviceId.ToString();
		}

		/// <summary>
		/// Same format as the static overload, taking the file name and model name from the current
		/// GSD file.
		/// </summary>
		private string BuildDeviceId(long lIdentNumber) {
			System.Text.StringBuilder deviceId = new System.Text.StringBuilder();
			deviceId.AppendFormat("{0:D}.", lIdentNumber);
			deviceId.Append(System.IO.Path.GetFileNameWithoutExtension(_gsdfile.FileName).Replace(".", " . "));
			deviceId.Append(".");
			deviceId.Append(_gsdfile.ModelName.Replace(".", " . "));
			return deviceId.ToString();
		}
		/********************************************************************************************/

		private string BuildModuleId(string stParentId, int idx, string stModuleName) {
			System.Text.StringBuilder moduleId = new System.Text.StringBuilder();
			moduleId.AppendFormat(stParentId);
			moduleId.AppendFormat(".{0:D}.", idx);
			moduleId.Append(stModuleName.Replace(".", " . "));
			return moduleId.ToString();
		}
		/********************************************************************************************/

		internal static string BuildVersionString(GsdFile gsdfile) {
			// Equals signs inside the values are padded with spaces so that only the label equals
			// signs remain bare.
			long id = gsdfile.RevisionNumber;
			string revision = gsdfile.Revision.Replace("=", " = ");
			string swrelease = gsdfile.SWRelease.Replace("=", " = ");
			string hwrelease = gsdfile.HWRelease.Replace("=", " = ");

			System.Text.StringBuilder azVersion = new System.Text.StringBuilder();
			// The revision number is printed with at least two digits: revision "1", number 3, HW
			// "A" and SW "B" give "Revision=1#03, HW=A, SW=B".
			azVersion.AppendFormat("Revision={0}#{1:d2}, ", revision, id);
			azVersion.AppendFormat("HW={0}, SW={1}", hwrelease, swrelease);

			return azVersion.ToString();
		}

		private string BuildVersionString() {
			return BuildVersionString(_gsdfile);
		}
		/********************************************************************************************/

		internal static string BuildModuleInterfaceId(string stDeviceId, string stVersion) {
			// Produces "DP-Module.<device id>.<version>", with dots in the version padded by
			// spaces; the slave slot connectors add this form, followed by a number, as an extra
			// interface.
			return PREFIX_DPMODULE + "." + stDeviceId + "." + stVersion.Replace(".", " . ");
		}
		#endregion

		#region CreateDevice
		/********************************************************************************************/

		private void CreateGsdDevices() {
			// The culture is passed through to the slave or master creation.
			string culture = _gsdfile.Culture;

			// The long version string is the starting value; the block below replaces it because
			// newImport is set.
			string stVersion = this.BuildVersionString();
			if (newImport) {
				long id = _gsdfile.RevisionNumber;
				string s = System.IO.Path.GetFileName(_gsdfile.FileName);
				// HW and SW releases are joined with two spaces, e.g. "(HW=A  SW=B)".
				string formattedhsw = string.Format("(HW={0}  SW={1})", _gsdfile.HWRelease, _gsdfile.SWRelease);
				if (_gsdfile.HasProperty("revision_number"))
					stVersion = string.Format("{0}#{1:d2} {1}", _gsdfile.Revision, _gsdfile.RevisionNumber, formattedhsw);
				// The version used afterwards is the file name, the revision text and the HW/SW
				// pair, e.g. "abc.gsd - 1 (HW=A  SW=B)".
				stVersion = string.Format("{0} - {1} {2}", s, _gsdfile.Revision, formattedhsw);
			}

			object idnumber = _gsdfile.IdentNumber;
			long lIdentNumber = (long)idnumber;
			// The ident number must lie in 0..65535 because it is later cast to ushort and printed
			// as four hex digits; 4660 becomes "1234".
			if (lIdentNumber < 0 || lIdentNumber > (long)ushort.MaxValue)
				throw (_gsdfile.CreateErrorInvalidValue("ident_number", lIdentNumber.ToString()));

			// Station type 0 creates a slave and 1 a master; any other value raises an
			// invalid-value error naming station_type.
			object stationtype = _gsdfile.StationType;
			long lStationType = (long)stationtype;
			if (lStationType == 0) {
				CreateGsdSlaveDevice(stVersion, lIdentNumber, culture);
			} else if (lStationType == 1) {
				CreateGsdMasterDevice(stVersion, lIdentNumber, culture);
			} else {
				throw (_gsdfile.CreateErrorInvalidValue("station_type", stationtype.ToString()));
			}
		}
		/********************************************************************************************/

		private static readonly BitVector32.Section CFGSPECIAL_IOLEN = BitVector32.CreateSection(0x3F);
		/// <summary>
		/// Sections of a config length byte: IOLEN covers bits 0-5 (mask 0x3F), WORDS bit 6 and
		/// CONSISTENCY bit 7. The byte 0x43 gives IOLEN 3 and WORDS 1, read as 3 + 1 = 4 words.
		/// </summary>
		private static readonly BitVector32.Section CFGSPECIAL_WORDS = BitVector32.CreateSection(1, CFGSPECIAL_IOLEN);
		private static readonly BitVector32.Section CFGSPECIAL_CONSISTENCY = BitVector32.CreateSection(1, CFGSPECIAL_WORDS);

		/// <summary>
		/// Selects the identifier formats used below: with true, devices and modules are named by
		/// the hex ident number and module references instead of the dotted ids.
		/// </summary>
		private readonly bool newImport = true;
		/// <summary>
		/// Fills one builder with the DP slave: identification, device info and files, the DP
		/// connector with its parameters and diagnosis types, then the module devices and the
		/// connectors that hold them. F parameter data from the factory marks a safety slave, which
		/// changes icons, categories and safety libraries.
		/// </summary>
		private void CreateGsdSlaveDevice(string stVersion, long lIdentNumber, string stCulture) {
			DeviceObject.DeviceDescriptionBuilder.IBuilder4 builder = APEnvironment.CreateDeviceDescriptionBuilder();
			// The builder is tagged with import3500, the version GetImportPluginVersion reports
			// and CheckUpdateImportFile compares against.
			if (newImport && builder is PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder5) {
				(builder as PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder5).SetImportPluginVersion(import3500);
			}
			// The builder is stored before it is filled, so it sits ahead of any logical-device
			// builders created for the modules.
			_devdescbuilders.Add(builder);
			builder.SetStringsNamespace(PREFIX_LOCAL);
			builder.SetTypesNamespace(PREFIX_LOCAL);
			builder.SetFilesNamespace(PREFIX_LOCAL);

			string stDeviceId = this.BuildDeviceId(lIdentNumber);
			if (newImport) {
				// The slave id becomes the hex ident and model name; ident 4660 and model "X" give
				// "1234 X".
				stDeviceId = string.Format("{0:X4} {1}", (ushort)lIdentNumber, _gsdfile.ModelName);
			} 
			IBuilderDeviceIdentification moduleId = builder.CreateDeviceIdentification(ModuleTypeIds.DpSlave, stDeviceId, stVersion);

			// A non-null F parameter array marks a safety slave; user parameter data may be null
			// when the file has none.
			byte[] fdata = UsrPrmFactory.GetFPrmData();
			byte[] data = UsrPrmFactory.GetUsrPrmData();

			string stDeviceInfoDesc = CreateDeviceInfoDescriptionText(ModuleTypeIds.DpSlave, _gsdfile);
			IBuilderStringRef stringrefModelName = builder.AddStringRef(string.Empty, "ModelName", _gsdfile.ModelName);
			// The description text may include the GSD info text; see
			// CreateDeviceInfoDescriptionText.
			IBuilderStringRef stringrefDescription = builder.AddStringRef(string.Empty, "DeviceDescription", stDeviceInfoDesc);
			IBuilderStringRef stringrefVendorName = builder.AddStringRef(string.Empty, "VendorName", _gsdfile.VendorName);

			// The image reference is null when the GSD file names no image or the image file does
			// not exist.
			IBuilderFileRef filerefImage = this.BuildDeviceImage(builder);
			IBuilderFileRef filerefIcon = null;
			string stIcon = null;
			// The safety slave gets the F icon, the other the standard one; the icon is saved to a
			// temporary file before it can be referenced.
			if (fdata != null) {
				stIcon = CreateDeviceIconFile(((Core.IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), ("PELTELOR.ElreVia.DeviceEditorProfibus.Resources.PBFSlaveSmall.ico")), "PBFSlaveSmall.ico");
			} else {
				stIcon = CreateDeviceIconFile(((Core.IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), ("PELTELOR.ElreVia.DeviceEditorProfibus.Resources.PBSlaveSmall.ico")), "PBSlaveSmall.ico");
			}
			filerefIcon = BuildDeviceIcon(builder, stIcon, false, false);
			IBuilderDeviceInfo deviceinfo = builder.CreateDeviceInfo(stringrefModelName, stringrefDescription, stringrefVendorName, _gsdfile.OrderNumber, filerefImage, filerefIcon);
			// Only safety slaves get this additional category value.
			if (fdata != null) {
				deviceinfo.AddCategory(101033);
			}

			// The native description file reference points at the GSD file itself.
			IBuilderFileRef filerefDevicedescription = builder.AddFileRef(string.Empty, PREFIX_LOCAL, FILEID_NATIVEDESCRIPTION, _gsdfile.FileName);
			deviceinfo.AddFileRef(FILEKEY_COMMON_DP, filerefDevicedescription);

			// The iParameter file name is derived from the GSD file name, e.g. "abc.ipar.sdd.xml"
			// plus "abc.ipar.sdd.xml.crc".
			string fileName = Path.GetFileNameWithoutExtension(_gsdfile.FileName) + "." + EXT_IPARSDDXML;
			string crcFileName = fileName + "." + EXT_CRC;

			string directory = Path.GetDirectoryName(_gsdfile.FileName);
			// A trailing backslash is ensured so plain concatenation with the file name forms a
			// path.
			if (!directory.EndsWith("\\")) {
				directory += "\\";
			}

			string iParFileName = directory + fileName;
			string iParCrcFilename = iParFileName + "." + EXT_CRC;

			// Both files must exist before either is referenced; the references carry the bare
			// file names while the existence check uses the full paths.
			if (AuthFile.Exists(iParFileName) && AuthFile.Exists(iParCrcFilename)) {
				IBuilderFileRef filerefIParDescription = builder.AddFileRef(string.Empty, PREFIX_LOCAL, FILEID_SAFETYIPARDESCRIPTION, fileName);
				deviceinfo.AddFileRef(FILEKEY_COMMON_SAFETYIPAR, filerefIParDescription);
				IBuilderFileRef filerefIParDescriptionCRC = builder.AddFileRef(string.Empty, PREFIX_LOCAL, FILEID_SAFETYIPARDESCRIPTION_CRC, crcFileName);
				deviceinfo.AddFileRef(FILEKEY_COMMON_SAFETYIPAR_CRC, filerefIParDescriptionCRC);
			}

			// The slave device gets one slot adapter and a DP connector with slave role, connector
			// id 1 and host path -1; module connectors created later use ids from 2 up.
			IBuilderDevice devSlave = builder.CreateDevice(moduleId, deviceinfo);
			IBuilderSlotAdapter adapterDevice = devSlave.CreateSlotAdapter(1, false);
			IBuilderConnector conDPDevice = devSlave.AddConnector(ModuleTypeIds.DpSlave, INTERFACE_COMMON_DP, adapterDevice);
			IBuilderStringRef stringrefDP = builder.AddStringRef(string.Empty, INTERFACEID_DP, INTERFACENAME_DP);
			conDPDevice.SetInterfaceName(stringrefDP);
			conDPDevice.SetConnectorRole(ConnectorRole.Slave);
			conDPDevice.SetExplicit(false);
			conDPDevice.SetConnectorId(1);
			conDPDevice.SetHostPath(-1);
			// Safety libraries are added to the DP connector only for a safety slave.
			bool bSafetyAdapter = false;
			if (fdata != null) {
				bSafetyAdapter = true;
			}
			if (bSafetyAdapter) {
				AddSafetyLibs(conDPDevice, bSafetyAdapter);
			}

			// Input and output counts start at "0" and are read-only downloads on the slave
			// connector.
			IBuilderValueType valuetypeInputs = builder.CreateValueType(SlaveParams.NumberOfInputs.Type);
			valuetypeInputs.SetDefaultValue("0");
			SetDownloadParameter(AddParameter(builder, conDPDevice, SlaveParams.NumberOfInputs, valuetypeInputs), AccessRight.ReadOnly);

			valuetypeInputs = builder.CreateValueType(MasterParams.NumberOfOutputs.Type);
			valuetypeInputs.SetDefaultValue("0");
			SetDownloadParameter(AddParameter(builder, conDPDevice, SlaveParams.NumberOfOutputs, valuetypeInputs), AccessRight.ReadOnly);

			// The user parameter type is null when there are neither user nor F bytes; the
			// userPrmData component is then left out of the struct.
			string stUsrPrmDataType = AddUsrPrmDataType(builder, data, fdata);
			// Components are added in this fixed order, followed by the optional user parameter
			// data.
			IBuilderStructType structSlavePrmData = builder.AddStructType(SlaveParams.SlavePrmData.Type);
			AddComponent(builder, structSlavePrmData, SlavePrmDataComponents.stationStatus);
			AddComponent(builder, structSlavePrmData, SlavePrmDataComponents.wdFact1);
			AddComponent(builder, structSlavePrmData, SlavePrmDataComponents.wdFact2);
			AddComponent(builder, structSlavePrmData, SlavePrmDataComponents.minTsdr);
			AddComponent(builder, structSlavePrmData, SlavePrmDataComponents.identNumber);
			AddComponent(builder, structSlavePrmData, SlavePrmDataComponents.group);
			if (stUsrPrmDataType != null) {
				AddComponent(builder, structSlavePrmData, SlavePrmDataComponents.userPrmData, stUsrPrmDataType);
			}
			// The default value holds fixed station status, watchdog and minTsdr values, the ident
			// number and the user bytes; see BuildSlavePrmDataDefault.
			valuetypeInputs = BuildSlavePrmDataDefault(builder, data, fdata);
			SetDownloadParameter(AddParameter(builder, conDPDevice, SlaveParams.SlavePrmData, valuetypeInputs));

			valuetypeInputs = builder.CreateValueType(SlaveParams.StationAddress.Type);
			// Station address defaults to 1 and can be changed offline.
			valuetypeInputs.SetDefaultValue("1");
			SetDownloadParameter(AddParameter(builder, conDPDevice, SlaveParams.StationAddress, valuetypeInputs));

			// SlavePrmSet gathers slave flags, type and length limits; the defaults come from the
			// GSD file in BuildeSlavePrmSetDefault.
			IBuilderStructType structSlavePrmSet = builder.AddStructType(SlaveParams.SlavePrmSet.Type);
			AddComponent(builder, structSlavePrmSet, SlavePrmComponents.slFlag);
			AddComponent(builder, structSlavePrmSet, SlavePrmComponents.slaveType);
			AddComponent(builder, structSlavePrmSet, SlavePrmComponents.maxDiagDataLen);
			AddComponent(builder, structSlavePrmSet, SlavePrmComponents.maxAlarmLen);
			AddComponent(builder, structSlavePrmSet, SlavePrmComponents.maxChannelDataLen);
			AddComponent(builder, structSlavePrmSet, SlavePrmComponents.diagUpdDelay);
			AddComponent(builder, structSlavePrmSet, SlavePrmComponents.alarmMode);
			AddComponent(builder, structSlavePrmSet, SlavePrmComponents.addSlFlag);
			AddComponent(builder, structSlavePrmSet, SlavePrmComponents.reserved);
			valuetypeInputs = BuildeSlavePrmSetDefault(builder);
			IBuilderParameter parSlavePrmSet = AddParameter(builder, conDPDevice, SlaveParams.SlavePrmSet, valuetypeInputs);
			SetDownloadParameter(parSlavePrmSet);
			// The diagnosis types and parameters are added only when the parameter supports
			// IBuilderParameter2, since SetDiagParameter throws for any other parameter.
			if (parSlavePrmSet is IBuilderParameter2) {
				// Each diagnosis status bit gets its own enum type with two values, false and
				// true, named "<StatusN>Bit<k>_0" and "_1".
				IBuilderEnumType enumtypeStatus1Bit0 = builder.AddEnumType(SlaveDiagStatus1Components.Status1_Bit0.Type, SlaveDiatStatus1Bit0Enums.Status1Bit0_1.Type);
				AddEnum(builder, enumtypeStatus1Bit0, "Status1Bit0_0", SlaveDiatStatus1Bit0Enums.Status1Bit0_0, "false");
				AddEnum(builder, enumtypeStatus1Bit0, "Status1Bit0_1", SlaveDiatStatus1Bit0Enums.Status1Bit0_1, "true");

				IBuilderEnumType enumtypeStatus1Bit1 = builder.AddEnumType(SlaveDiagStatus1Components.Status1_Bit1.Type, SlaveDiatStatus1Bit1Enums.Status1Bit1_1.Type);
				AddEnum(builder, enumtypeStatus1Bit1, "Status1Bit1_0", SlaveDiatStatus1Bit1Enums.Status1Bit1_0, "false");
				AddEnum(builder, enumtypeStatus1Bit1, "Status1Bit1_1", SlaveDiatStatus1Bit1Enums.Status1Bit1_1, "true");

				IBuilderEnumType enumtypeStatus1Bit2 = builder.AddEnumType(SlaveDiagStatus1Components.Status1_Bit2.Type, SlaveDiatStatus1Bit2Enums.Status1Bit2_1.Type);
				AddEnum(builder, enumtypeStatus1Bit2, "Status1Bit2_0", SlaveDiatStatus1Bit2Enums.Status1Bit2_0, "false");
				AddEnum(builder, enumtypeStatus1Bit2, "Status1Bit2_1", SlaveDiatStatus1Bit2Enums.Status1Bit2_1, "true");

				IBuilderEnumType enumtypeStatus1Bit3 = builder.AddEnumType(SlaveDiagStatus1Components.Status1_Bit3.Type, SlaveDiatStatus1Bit3Enums.Status1Bit3_1.Type);
				AddEnum(builder, enumtypeStatus1Bit3, "Status1Bit3_0", SlaveDiatStatus1Bit3Enums.Status1Bit3_0, "false");
				AddEnum(builder, enumtypeStatus1Bit3, "Status1Bit3_1", SlaveDiatStatus1Bit3Enums.Status1Bit3_1, "true");

				IBuilderEnumType enumtypeStatus1Bit4 = builder.AddEnumType(SlaveDiagStatus1Components.Status1_Bit4.Type, SlaveDiatStatus1Bit4Enums.Status1Bit4_1.Type);
				AddEnum(builder, enumtypeStatus1Bit4, "Status1Bit4_0", SlaveDiatStatus1Bit4Enums.Status1Bit4_0, "false");
				AddEnum(builder, enumtypeStatus1Bit4, "Status1Bit4_1", SlaveDiatStatus1Bit4Enums.Status1Bit4_1, "true");

				IBuilderEnumType enumtypeStatus1Bit5 = builder.AddEnumType(SlaveDiagStatus1Components.Status1_Bit5.Type, SlaveDiatStatus1Bit5Enums.Status1Bit5_1.Type);
				AddEnum(builder, enumtypeStatus1Bit5, "Status1Bit5_0", SlaveDiatStatus1Bit5Enums.Status1Bit5_0, "false");
				AddEnum(builder, enumtypeStatus1Bit5, "Status1Bit5_1", SlaveDiatStatus1Bit5Enums.Status1Bit5_1, "true");

				IBuilderEnumType enumtypeStatus1Bit6 = builder.AddEnumType(SlaveDiagStatus1Components.Status1_Bit6.Type, SlaveDiatStatus1Bit6Enums.Status1Bit6_1.Type);
				AddEnum(builder, enumtypeStatus1Bit6, "Status1Bit6_0", SlaveDiatStatus1Bit6Enums.Status1Bit6_0, "false");
				AddEnum(builder, enumtypeStatus1Bit6, "Status1Bit6_1", SlaveDiatStatus1Bit6Enums.Status1Bit6_1, "true");

				IBuilderEnumType enumtypeStatus1Bit7 = builder.AddEnumType(SlaveDiagStatus1Components.Status1_Bit7.Type, SlaveDiatStatus1Bit7Enums.Status1Bit7_1.Type);
				AddEnum(builder, enumtypeStatus1Bit7, "Status1Bit7_0", SlaveDiatStatus1Bit7Enums.Status1Bit7_0, "false");
				AddEnum(builder, enumtypeStatus1Bit7, "Status1Bit7_1", SlaveDiatStatus1Bit7Enums.Status1Bit7_1, "true");

				IBuilderEnumType enumtypeStatus2Bit0 = builder.AddEnumType(SlaveDiagStatus2Components.Status2_Bit0.Type, SlaveDiatStatus2Bit0Enums.Status2Bit0_1.Type);
				AddEnum(builder, enumtypeStatus2Bit0, "Status2Bit0_0", SlaveDiatStatus2Bit0Enums.Status2Bit0_0, "false");
				AddEnum(builder, enumtypeStatus2Bit0, "Status2Bit0_1", SlaveDiatStatus2Bit0Enums.Status2Bit0_1, "true");

				IBuilderEnumType enumtypeStatus2Bit1 = builder.AddEnumType(SlaveDiagStatus2Components.Status2_Bit1.Type, SlaveDiatStatus2Bit1Enums.Status2Bit1_1.Type);
				AddEnum(builder, enumtypeStatus2Bit1, "Status2Bit1_0", SlaveDiatStatus2Bit1Enums.Status2Bit1_0, "false");
				AddEnum(builder, enumtypeStatus2Bit1, "Status2Bit1_1", SlaveDiatStatus2Bit1Enums.Status2Bit1_1, "true");

				IBuilderEnumType enumtypeStatus2Bit2 = builder.AddEnumType(SlaveDiagStatus2Components.Status2_Bit2.Type, SlaveDiatStatus2Bit2Enums.Status2Bit2_1.Type);
				AddEnum(builder, enumtypeStatus2Bit2, "Status2Bit2_0", SlaveDiatStatus2Bit2Enums.Status2Bit2_0, "false");
				AddEnum(builder, enumtypeStatus2Bit2, "Status2Bit2_1", SlaveDiatStatus2Bit2Enums.Status2Bit2_1, "true");

				IBuilderEnumType enumtypeStatus2Bit3 = builder.AddEnumType(SlaveDiagStatus2Components.Status2_Bit3.Type, SlaveDiatStatus2Bit3Enums.Status2Bit3_1.Type);
				AddEnum(builder, enumtypeStatus2Bit3, "Status2Bit3_0", SlaveDiatStatus2Bit3Enums.Status2Bit3_0, "false");
				AddEnum(builder, enumtypeStatus2Bit3, "Status2Bit3_1", SlaveDiatStatus2Bit3Enums.Status2Bit3_1, "true");

				IBuilderEnumType enumtypeStatus2Bit4 = builder.AddEnumType(SlaveDiagStatus2Components.Status2_Bit4.Type, SlaveDiatStatus2Bit4Enums.Status2Bit4_1.Type);
				AddEnum(builder, enumtypeStatus2Bit4, "Status2Bit4_0", SlaveDiatStatus2Bit4Enums.Status2Bit4_0, "false");
				AddEnum(builder, enumtypeStatus2Bit4, "Status2Bit4_1", SlaveDiatStatus2Bit4Enums.Status2Bit4_1, "true");

				IBuilderEnumType enumtypeStatus2Bit5 = builder.AddEnumType(SlaveDiagStatus2Components.Status2_Bit5.Type, SlaveDiatStatus2Bit5Enums.Status2Bit5_1.Type);
				AddEnum(builder, enumtypeStatus2Bit5, "Status2Bit5_0", SlaveDiatStatus2Bit5Enums.Status2Bit5_0, "false");
				AddEnum(builder, enumtypeStatus2Bit5, "Status2Bit5_1", SlaveDiatStatus2Bit5Enums.Status2Bit5_1, "true");

				IBuilderEnumType enumtypeStatus2Bit6 = builder.AddEnumType(SlaveDiagStatus2Components.Status2_Bit6.Type, SlaveDiatStatus2Bit6Enums.Status2Bit6_1.Type);
				AddEnum(builder, enumtypeStatus2Bit6, "Status2Bit6_0", SlaveDiatStatus2Bit6Enums.Status2Bit6_0, "false");
				AddEnum(builder, enumtypeStatus2Bit6, "Status2Bit6_1", SlaveDiatStatus2Bit6Enums.Status2Bit6_1, "true");

				IBuilderEnumType enumtypeStatus2Bit7 = builder.AddEnumType(SlaveDiagStatus2Components.Status2_Bit7.Type, SlaveDiatStatus2Bit7Enums.Status2Bit7_1.Type);
				AddEnum(builder, enumtypeStatus2Bit7, "Status2Bit7_0", SlaveDiatStatus2Bit7Enums.Status2Bit7_0, "false");
				AddEnum(builder, enumtypeStatus2Bit7, "Status2Bit7_1", SlaveDiatStatus2Bit7Enums.Status2Bit7_1, "true");

				// Status1 is a bitfield of eight boolean components, all defaulting to false.
				IBuilderBitfieldType bitfieldStatus1 = builder.AddBitfieldType(SlaveDiagStatus.Status1.Name, SlaveDiagStatus.Status1.Type);
				IBuilderValueType valuetypeStatus1Bit0 = builder.CreateValueType(SlaveDiagStatus1Components.Status1_Bit0.Type);
				valuetypeStatus1Bit0.SetDefaultValue("false");
				AddComponent(builder, bitfieldStatus1, valuetypeStatus1Bit0, SlaveDiagStatus1Components.Status1_Bit0);
				valuetypeStatus1Bit0 = builder.CreateValueType(SlaveDiagStatus1Components.Status1_Bit1.Type);
				valuetypeStatus1Bit0.SetDefaultValue("false");
				AddComponent(builder, bitfieldStatus1, valuetypeStatus1Bit0, SlaveDiagStatus1Components.Status1_Bit1);
				valuetypeStatus1Bit0 = builder.CreateValueType(SlaveDiagStatus1Components.Status1_Bit2.Type);
				valuetypeStatus1Bit0.SetDefaultValue("false");
				AddComponent(builder, bitfieldStatus1, valuetypeStatus1Bit0, SlaveDiagStatus1Components.Status1_Bit2);
				valuetypeStatus1Bit0 = builder.CreateValueType(SlaveDiagStatus1Components.Status1_Bit3.Type);
				valuetypeStatus1Bit0.SetDefaultValue("false");
				AddComponent(builder, bitfieldStatus1, valuetypeStatus1Bit0, SlaveDiagStatus1Components.Status1_Bit3);
				valuetypeStatus1Bit0 = builder.CreateValueType(SlaveDiagStatus1Components.Status1_Bit4.Type);
				valuetypeStatus1Bit0.SetDefaultValue("false");
				AddComponent(builder, bitfieldStatus1, valuetypeStatus1Bit0, SlaveDiagStatus1Components.Status1_Bit4);
				valuetypeStatus1Bit0 = builder.CreateValueType(SlaveDiagStatus1Components.Status1_Bit5.Type);
				valuetypeStatus1Bit0.SetDefaultValue("false");
				AddComponent(builder, bitfieldStatus1, valuetypeStatus1Bit0, SlaveDiagStatus1Components.Status1_Bit5);
				valuetypeStatus1Bit0 = builder.CreateValueType(SlaveDiagStatus1Components.Status1_Bit6.Type);
				valuetypeStatus1Bit0.SetDefaultValue("false");
				AddComponent(builder, bitfieldStatus1, valuetypeStatus1Bit0, SlaveDiagStatus1Components.Status1_Bit6);
				valuetypeStatus1Bit0 = builder.CreateValueType(SlaveDiagStatus1Components.Status1_Bit7.Type);
				valuetypeStatus1Bit0.SetDefaultValue("false");
				AddComponent(builder, bitfieldStatus1, valuetypeStatus1Bit0, SlaveDiagStatus1Components.Status1_Bit7);

				// Status2 is built the same way as Status1, eight booleans defaulting to false.
				IBuilderBitfieldType bitfieldStatus2 = builder.AddBitfieldType(SlaveDiagStatus.Status2.Name, SlaveDiagStatus.Status2.Type);
				IBuilderValueType valuetypeStatus2Bit0 = builder.CreateValueType(SlaveDiagStatus2Components.Status2_Bit0.Type);
				valuetypeStatus2Bit0.SetDefaultValue("false");
				AddComponent(builder, bitfieldStatus2, valuetypeStatus2Bit0, SlaveDiagStatus2Components.Status2_Bit0);
				valuetypeStatus2Bit0 = builder.CreateValueType(SlaveDiagStatus2Components.Status2_Bit1.Type);
				valuetypeStatus2Bit0.SetDefaultValue("false");
				AddComponent(builder, bitfieldStatus2, valuetypeStatus2Bit0, SlaveDiagStatus2Components.Status2_Bit1);
				valuetypeStatus2Bit0 = builder.CreateValueType(SlaveDiagStatus2Components.Status2_Bit2.Type);
				valuetypeStatus2Bit0.SetDefaultValue("false");
				AddComponent(builder, bitfieldStatus2, valuetypeStatus2Bit0, SlaveDiagStatus2Components.Status2_Bit2);
				valuetypeStatus2Bit0 = builder.CreateValueType(SlaveDiagStatus2Components.Status2_Bit3.Type);
				valuetypeStatus2Bit0.SetDefaultValue("false");
				AddComponent(builder, bitfieldStatus2, valuetypeStatus2Bit0, SlaveDiagStatus2Components.Status2_Bit3);
				valuetypeStatus2Bit0 = builder.CreateValueType(SlaveDiagStatus2Components.Status2_Bit4.Type);
				valuetypeStatus2Bit0.SetDefaultValue("false");
				AddComponent(builder, bitfieldStatus2, valuetypeStatus2Bit0, SlaveDiagStatus2Components.Status2_Bit4);
				valuetypeStatus2Bit0 = builder.CreateValueType(SlaveDiagStatus2Components.Status2_Bit5.Type);
				valuetypeStatus2Bit0.SetDefaultValue("false");
				AddComponent(builder, bitfieldStatus2, valuetypeStatus2Bit0, SlaveDiagStatus2Components.Status2_Bit5);
				valuetypeStatus2Bit0 = builder.CreateValueType(SlaveDiagStatus2Components.Status2_Bit6.Type);
				valuetypeStatus2Bit0.SetDefaultValue("false");
				AddComponent(builder, bitfieldStatus2, valuetypeStatus2Bit0, SlaveDiagStatus2Components.Status2_Bit6);
				valuetypeStatus2Bit0 = builder.CreateValueType(SlaveDiagStatus2Components.Status2_Bit7.Type);
				valuetypeStatus2Bit0.SetDefaultValue("false");
				AddComponent(builder, bitfieldStatus2, valuetypeStatus2Bit0, SlaveDiagStatus2Components.Status2_Bit7);

				// The extended diagnosis length comes from the GSD maximum diagnosis length; see
				// GetExtDiagType.
				int nExtDiagLen = 0;
				string stExtDiagType = GetExtDiagType(out nExtDiagLen);

				IBuilderStructType structSlaveDiag = builder.AddStructType(SlaveParams.SlaveDiag.Type);
				AddComponent(builder, structSlaveDiag, SlaveDiagComponents.Status1);
				AddComponent(builder, structSlaveDiag, SlaveDiagComponents.Status2);
				// Status3 carries a fixed description string.
				IBuilderComponent componentStatus3 = AddComponent(builder, structSlaveDiag, SlaveDiagComponents.Status3);
				IBuilderStringRef stringDescription = builder.AddStringRef(string.Empty, "Status3.Bit78", "If Bit 7 set then extended diagnosis overflow");
				componentStatus3.SetDescription(stringDescription);
				AddComponent(builder, structSlaveDiag, SlaveDiagComponents.MasterAddress);
				AddComponent(builder, structSlaveDiag, SlaveDiagComponents.IdentNumberHigh);
				AddComponent(builder, structSlaveDiag, SlaveDiagComponents.IdentNumberLow);
				// The length byte and byte array of the extended diagnosis are added only when
				// there is extended diagnosis data, matching the value built by
				// BuildeSlaveDiagDefault.
				if (nExtDiagLen > 0) {
					AddComponent(builder, structSlaveDiag, SlaveDiagComponents.ExtDiagLen);
					AddComponent(builder, structSlaveDiag, SlaveDiagComponents.ExtDiag, stExtDiagType);
				}
				// Diagnosis data is read-only both offline and online.
				valuetypeInputs = BuildeSlaveDiagDefault(builder, nExtDiagLen);
				SetDiagParameter(AddParameter(builder, conDPDevice, SlaveParams.SlaveDiag, valuetypeInputs), DiagType.DiagData, AccessRight.ReadOnly, AccessRight.ReadOnly);

				// The acknowledge value starts at 0 and is the only diagnosis parameter writable
				// online.
				valuetypeInputs = builder.CreateValueType(SlaveParams.SlaveDiagAcknowledge.Type);
				valuetypeInputs.SetDefaultValue("0");
				SetDiagParameter(AddParameter(builder, conDPDevice, SlaveParams.SlaveDiagAcknowledge, valuetypeInputs), DiagType.AcknowlegeData, AccessRight.ReadOnly, AccessRight.ReadWrite);
			}

			// The default is "TRUE" or "FALSE" from the GSD file's extended user parameter flag;
			// it is not downloaded and has no offline access.
			valuetypeInputs = builder.CreateValueType(SlaveParams.SymbolicValues.Type);
			valuetypeInputs.SetDefaultValue(_gsdfile.HasExtUserPrmData.ToString().ToUpperInvariant());
			SetNoDownloadParameter(AddParameter(builder, conDPDevice, SlaveParams.SymbolicValues, valuetypeInputs), AccessRight.NoAccess);
			
			// Moduls on slave
			if (_gsdfile.Modules.Count > 0) {
				// The interface shared by module connectors and module devices becomes
				// "DP-Module." plus the hex ident, e.g. "DP-Module.1234".
				string stModuleInterface = BuildModuleInterfaceId(stDeviceId, stVersion);
				if (newImport) {
					stModuleInterface = PREFIX_DPMODULE + "." + string.Format("{0:X4}", _gsdfile.IdentNumber); 
				}

				// A modular station lets modules be plugged; otherwise each module becomes a fixed
				// adapter collected here.
				bool bModularStation = _gsdfile.IsModularStation;
				ArrayList adapterFixed = new ArrayList(_gsdfile.Modules.Count);

				IBuilderFileRef filerefModuleIconF = null;
				IBuilderFileRef filerefModuleIcon = null;
				// A common description for every module, replaced per module below when the module
				// has its own info text.
				string stInfo = "Profibus DP module for slave " + _gsdfile.ModelName + " imported from ";
				stInfo += Path.GetFileName(_gsdfile.FileName);
				IBuilderStringRef stringrefModDescription = builder.AddStringRef(string.Empty, "Module.DeviceDescription", stInfo);

				// nIdx counts connectors in use; the slave's DP connector holds 1, and each extra
				// connector advances it.
				int nIdx = 1;
				IBuilderConnector conPresetDPDevice = null;
				for (int i = 0; i < _gsdfile.Modules.Count; i++) {
					Module module = (Module)_gsdfile.Modules[i];
					int modnr = i;
					IBuilderStringRef stringrefModDescr = stringrefModDescription;
					string infoText = module.GetProperty("info_text", string.Empty) as string;
					// A module with info text gets its own string reference
					// "Module.DeviceDescription.<index>", holding the text and the common
					// description in parentheses.
					if (!string.IsNullOrEmpty(infoText)) {
						string moduleinfo = infoText + "\r\n(" + stInfo + ")";
						stringrefModDescr = builder.AddStringRef(string.Empty, string.Format("Module.DeviceDescription.{0}", modnr), moduleinfo);
					}
					// The icon references are passed by ref so the module icon files are added to
					// this builder only once for all modules.
					string stDeviceIdentification = CreateGsdModuleDevice(
						builder, stModuleInterface, stCulture, module, modnr, stringrefModDescr, stringrefVendorName, ref filerefModuleIcon, ref filerefModuleIconF);
					// On a non-modular station every module is fixed in place through its own
					// fixed adapter.
					if (!bModularStation) {
						IBuilderModule moduleInterface = devSlave.CreateModuleDevice(stDeviceIdentification);
						IBuilderModuleList moduleList = devSlave.CreateModuleList(moduleInterface);
						IBuilderFixedAdapter nadapterModule = devSlave.CreateFixedAdapter(moduleList);
						adapterFixed.Add(nadapterModule);
					} else {
						bool bReferenced = true;
						// On a modular station only modules marked preset are fixed; all of them
						// share one connector created at the first preset module.
						if ((bool)module.GetProperty("preset", false)) {
							if (bReferenced) {
								IBuilderModule moduleInterface = devSlave.CreateModuleDevice(stDeviceIdentification);
								IBuilderModuleList moduleList = devSlave.CreateModuleList(moduleInterface);
								IBuilderFixedAdapter nadapterModule = devSlave.CreateFixedAdapter(moduleList);
								if (conPresetDPDevice == null) {
									// The first preset creates the connector and takes connector
									// id 2 through nIdx; later presets only add their adapters to
									// it.
									conPresetDPDevice = devSlave.AddConnector(ModuleTypeIds.DpModuleMaster, stModuleInterface, nadapterModule);
									nIdx++;
									IBuilderStringRef stringrefDPModule = builder.AddStringRef(string.Empty, INTERFACEID_DP_MODULE, INTERFACENAME_DP_MODULE);
									conPresetDPDevice.SetInterfaceName(stringrefDPModule);
									conPresetDPDevice.SetConnectorRole(ConnectorRole.Master);
									conPresetDPDevice.SetExplicit(false);
									conPresetDPDevice.SetConnectorId(nIdx);
									conPresetDPDevice.SetHostPath(1);
									IBuilderConnector4 conPresetDPDevice4 = conPresetDPDevice as IBuilderConnector4;
									if (conPresetDPDevice4 != null) {
										conPresetDPDevice4.SetHideInStatusPage(true);
									}
								} else {
									conPresetDPDevice.AddAdapter(nadapterModule);
								}

							}
						}
					}
				}

				if (!newImport) {
					foreach (Slot slot in _gsdfile.Slots) {
						foreach (long lReference in slot.GetPossibleModules()) {
							Module module = null;
							int moduleReference = (int)lReference;
							for (int i = 0; i < _gsdfile.Modules.Count; i++) {
								module = (Module)_gsdfile.Modules[i];
								if (module.Reference == moduleReference) break;
							}
							if (module != null) {
								CreateGsdModuleDevice(
									builder, stModuleInterface + (nIdx * 10000), stCulture, module, moduleReference + (nIdx * 10000), stringrefModDescription, stringrefVendorName, ref filerefModuleIcon, ref filerefModuleIconF);
							}
						}
						IBuilderSlotAdapter adapterSlot = devSlave.CreateSlotAdapter(1, false);
						IBuilderModule moduleDevice = devSlave.CreateModuleDevice((slot.lDefaultModule + (nIdx * 10000)).ToString());
						IBuilderModuleList moduleList = devSlave.CreateModuleList(moduleDevice);
						adapterSlot.SetModuleList(moduleList);
						conPresetDPDevice = devSlave.AddConnector(ModuleTypeIds.DpModuleMaster, stModuleInterface + (nIdx * 10000), adapterSlot);
						try {
							stringrefDP = builder.AddStringRef(string.Empty, slot.stSlotName.Replace(" ", "_"), slot.stSlotName);
						} catch {
							stringrefDP = builder.AddStringRef(string.Empty, INTERFACEID_DP_MODULE, INTERFACENAME_DP_MODULE);
						}
						conPresetDPDevice.SetInterfaceName(stringrefDP);
						conPresetDPDevice.SetConnectorRole(ConnectorRole.Master);
						conPresetDPDevice.SetExplicit(false);
						conPresetDPDevice.SetConnectorId(nIdx + 1);
						conPresetDPDevice.SetHostPath(1);
						nIdx++;
					}
				}

				if (newImport) {
					// Each GSD slot gets its own connector with one slot adapter preset to the
					// slot's default module.
					foreach (Slot slot in _gsdfile.Slots) {
						IBuilderSlotAdapter adapterSlot = devSlave.CreateSlotAdapter(1, false);
						// The default module id has the same "<hex ident>_<reference>" form
						// CreateGsdModuleDevice gives module devices, e.g. "1234_5".
						string stDeviceIdentification = string.Format("{0:X4}_{1}", _gsdfile.IdentNumber, slot.lDefaultModule);
						IBuilderModule moduleDevice = devSlave.CreateModuleDevice((stDeviceIdentification));
						IBuilderModuleList moduleList = devSlave.CreateModuleList(moduleDevice);
						adapterSlot.SetModuleList(moduleList);
						// The interface "DP-Module.1234[<slot number>]" is matched by the extra
						// interfaces CreateGsdModuleDevice adds to modules allowed in that slot.
						conPresetDPDevice = devSlave.AddConnector(ModuleTypeIds.DpModuleMaster, stModuleInterface + "[" + (slot.lNumber).ToString() + "]", adapterSlot);
						try {
							// Any exception, e.g. from an empty slot name, falls back to the
							// common module interface name.
							string iec = BuildIecIdentifier(slot.stSlotName);
							stringrefDP = builder.AddStringRef(string.Empty, iec, slot.stSlotName);
						} catch {
							stringrefDP = builder.AddStringRef(string.Empty, INTERFACEID_DP_MODULE, INTERFACENAME_DP_MODULE);
						}
						conPresetDPDevice.SetInterfaceName(stringrefDP);
						conPresetDPDevice.SetConnectorRole(ConnectorRole.Master);
						conPresetDPDevice.SetExplicit(false);
						// Connector ids continue after those already used; with nIdx 1 the first
						// slot connector gets 2.
						conPresetDPDevice.SetConnectorId(nIdx + 1);
						conPresetDPDevice.SetHostPath(1);
						// The long-form module interface plus nIdx * 10000 is added as an extra
						// interface; with nIdx 1 that appends "10000".
						string stSlotDeviceId = this.BuildDeviceId(lIdentNumber);
						string stVersion_ = this.BuildVersionString();
						string stModuleInterface_ = BuildModuleInterfaceId(stSlotDeviceId, stVersion_);
						stModuleInterface_ += (nIdx * 10000).ToString();
						IBuilderConnector4 conPresetDPDevice4 = conPresetDPDevice as IBuilderConnector4;
						if (conPresetDPDevice4 != null) {
							conPresetDPDevice4.AddAdditionalInterface(stModuleInterface_);
							conPresetDPDevice4.SetHideInStatusPage(true);
						}
						nIdx++;
					}
				}

				// The last connector takes either a variable adapter for plugged modules or all
				// fixed adapters.
				if (bModularStation || adapterFixed.Count == 0) {
					IBuilderVarAdapter nadapterVariable = devSlave.CreateVarAdapter();
					// The variable adapter's maximum is the GSD module limit minus the connectors
					// used before it; with MaxModules 8 and nIdx 3 it allows 6.
					nadapterVariable.SetMax(_gsdfile.MaxModules - nIdx + 1);
					conPresetDPDevice = devSlave.AddConnector(ModuleTypeIds.DpModuleMaster, stModuleInterface, nadapterVariable);
				} else {
					// The first fixed adapter creates the connector and the remaining ones are
					// added to it in module order.
					conPresetDPDevice = devSlave.AddConnector(ModuleTypeIds.DpModuleMaster, stModuleInterface, (IBuilderFixedAdapter)adapterFixed[0]);
					adapterFixed.RemoveAt(0);
					foreach (IBuilderFixedAdapter adapter in adapterFixed) {
						conPresetDPDevice.AddAdapter(adapter);
					}
				}
				// The last connector gets the same name, master role and host path as the other
				// module connectors and is hidden in the status page when the connector supports
				// it.
				stringrefDP = builder.AddStringRef(string.Empty, INTERFACEID_DP_MODULE, INTERFACENAME_DP_MODULE);
				conPresetDPDevice.SetInterfaceName(stringrefDP);
				conPresetDPDevice.SetConnectorRole(ConnectorRole.Master);
				conPresetDPDevice.SetExplicit(false);
				conPresetDPDevice.SetConnectorId(nIdx + 1);
				conPresetDPDevice.SetHostPath(1);
				IBuilderConnector4 conDPDevice4 = conPresetDPDevice as IBuilderConnector4;
				if (conDPDevice4 != null) {
					conDPDevice4.SetHideInStatusPage(true);
				}
			}
		}

		/********************************************************************************************/
		public static string BuildIecIdentifier(string stBase) {
			// Turns a slot name into an identifier: a leading digit gets an underscore before it,
			// ASCII letters and digits are kept, and each run of other characters becomes one
			// underscore. "2 Slot A" becomes "_2_Slot_A". An empty name throws at the first index.
			bool bSpaces = false;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			if ("0123456789".IndexOf(stBase[0]) >= 0) {
				sb.Append('_');
				bSpaces = true;
			}
			for (int i = 0; i < stBase.Length; i++) {
				char character = stBase[i];
				// bSpaces suppresses repeated underscores, so "a  -b" becomes "a_b".
				if ((character >= '0' && character <= '9') || (character >= 'a' && character <= 'z') || (character >= 'A' && character <= 'Z')) {
					sb.Append(character);
					bSpaces = false;
				} else if (bSpaces == false) {
					sb.Append('_');
					bSpaces = true;
				}
			}
			string st = sb.ToString();
			// Only one trailing underscore can exist because runs collapse, so "Slot 1)" becomes
			// "Slot_1".
			if (st.EndsWith("_")) {
				st = st.Substring(0, st.Length - 1);
			}

			IToken token;
			// The language scanner reads the first token; if it is not an identifier, such as a
			// keyword, an underscore is appended.
			APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false).GetNext(out token);
			if (token.Type != TokenType.ID) {
				return st + "_";
			} else {
				return st;
			}
		}

		/********************************************************************************************/
		private string CreateDeviceInfoDescriptionText(int moduleType, GsdFile gsdfile) {
			// Starts with "Profibus DP Slave/Master imported from" plus the GSD file name, or only
			// the file name for other module types. A non-empty info text moves to the front and
			// the generated text follows in parentheses on a new line.
			string stInfo = string.Empty;
			if (moduleType == ModuleTypeIds.DpSlave) {
				stInfo = "Profibus DP Slave imported from ";
			} else if (moduleType == ModuleTypeIds.DpMaster) {
				stInfo = "Profibus DP Master imported from ";
			} 
			stInfo += Path.GetFileName(gsdfile.FileName);
			if (gsdfile.HasProperty("info_text")) {
				string infoText = gsdfile.GetProperty("info_text", string.Empty) as string;
				if (!string.IsNullOrEmpty(infoText)) {
					stInfo = infoText + "\r\n(" + stInfo + ")";
				}
			}
			return stInfo;
		}
		
		/********************************************************************************************/
		private string CreateGsdModuleDevice(IBuilder4 builder, string stInterface, string stCulture, Module module, int idx, IBuilderStringRef stringrefDescription, IBuilderStringRef stringrefVendorName, ref IBuilderFileRef filerefIcon, ref IBuilderFileRef filerefIconF)
		{
			// Creates one module device in the slave builder and returns its id: the decimal
			// index, or "<hex ident>_<reference>" when the module has a reference, e.g. "1234_5".
			string stDeviceIdentification = idx.ToString("d");
			if (newImport) {
				if (module.Reference >= 0) {
					stDeviceIdentification = string.Format("{0:X4}_{1}", _gsdfile.IdentNumber, module.Reference);
				}
			}

			// Module F data decides safety icon and category and, like the user bytes, feeds the
			// parameter types and logical device.
			byte[] datafsafe = UsrPrmFactory.GetModuleFPrmData(module);
			byte[] data = UsrPrmFactory.GetModuleUsrPrmData(module);

			IBuilderStringRef stringrefModelName = builder.AddStringRef(string.Empty, stDeviceIdentification + ".ModelName", module.Name);
			IBuilderFileRef filerefIcon1 = null;
			// Icon files are created at most once per kind; the references are cached in the
			// caller's variables and reused for later modules.
			if (datafsafe != null) {
				if (filerefIconF == null) {
					string stIcon = CreateDeviceIconFile(((Core.IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), ("PELTELOR.ElreVia.DeviceEditorProfibus.Resources.PBFModuleSmall.ico")), ("PBFModuleSmall.ico"));
					filerefIconF = BuildDeviceIcon(builder, stIcon, true, true);
				}
				filerefIcon1 = filerefIconF;
			} else {
				if (filerefIcon == null) {
					string stIcon = CreateDeviceIconFile(((Core.IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), ("PELTELOR.ElreVia.DeviceEditorProfibus.Resources.PBModuleSmall.ico")), ("PBModuleSmall.ico"));
					filerefIcon = BuildDeviceIcon(builder, stIcon, true, false);
				}
				filerefIcon1 = filerefIcon;
			}
			// Module devices carry no order number and no image, only name, description, vendor
			// and icon.
			IBuilderDeviceInfo deviceinfo = builder.CreateDeviceInfo(stringrefModelName, stringrefDescription, stringrefVendorName, string.Empty, null, filerefIcon1);
			// Safety modules and standard modules get different fixed category values.
			if (datafsafe != null) {
				deviceinfo.AddCategory(101036);
			} else {
				deviceinfo.AddCategory(36);
			}
			IBuilderFileRef filerefDevicedescription = builder.AddFileRef(string.Empty, PREFIX_LOCAL, FILEID_NATIVEDESCRIPTION, _gsdfile.FileName);
			deviceinfo.AddFileRef(FILEKEY_COMMON_DP, filerefDevicedescription);

			// xId is the module reference when it is not negative, otherwise the index, and keeps
			// iParameter file names and file ids unique per module.
			string xId = idx.ToString("d"); 
			if (module.Reference >= 0) {
				long reference = module.Reference;
				xId = reference.ToString("d");
			}
			// For module reference 7 of "abc.gsd" the files are "abc.7.ipar.sdd.xml" and
			// "abc.7.ipar.sdd.xml.crc".
			string fileName = Path.GetFileNameWithoutExtension(_gsdfile.FileName) + "." + xId + "." + EXT_IPARSDDXML;
			string crcFileName = fileName + "." + EXT_CRC;

			string directory = Path.GetDirectoryName(_gsdfile.FileName);
			if (!directory.EndsWith("\\"))
			{
				directory += "\\";
			}

			string iParFileName = directory + fileName;
			string iParCrcFilename = iParFileName + "." + EXT_CRC;
			if (AuthFile.Exists(iParFileName) && AuthFile.Exists(iParCrcFilename)) {
				// File ids get ".<xId>" so several modules can reference their own iParameter
				// files in the same builder.
				IBuilderFileRef filerefIParDescription = builder.AddFileRef(string.Empty, PREFIX_LOCAL, FILEID_SAFETYIPARDESCRIPTION + "." + xId, fileName);
				deviceinfo.AddFileRef(FILEKEY_COMMON_SAFETYIPAR, filerefIParDescription);
				IBuilderFileRef filerefIParDescriptionCRC = builder.AddFileRef(string.Empty, PREFIX_LOCAL, FILEID_SAFETYIPARDESCRIPTION_CRC + "." + xId, crcFileName);
				deviceinfo.AddFileRef(FILEKEY_COMMON_SAFETYIPAR_CRC, filerefIParDescriptionCRC);

			}
			
			// The module's DP connector takes slave role on the shared module interface, with
			// connector id 1 and host path -1.
			IBuilderModuleDevice devModule = builder.AddModuleDevice(stDeviceIdentification, deviceinfo);
			IBuilderSlotAdapter adapterSlotSlave = devModule.CreateSlotAdapter(1, false);
			IBuilderConnector conModuleDP = devModule.AddConnector(ModuleTypeIds.DpModuleSlave, stInterface, adapterSlotSlave);
			IBuilderStringRef stringrefDPModule = builder.AddStringRef(string.Empty, INTERFACEID_DP_MODULE, INTERFACENAME_DP_MODULE);
			conModuleDP.SetInterfaceName(stringrefDPModule);
			conModuleDP.SetConnectorRole(ConnectorRole.Slave);
			conModuleDP.SetExplicit(false);
			conModuleDP.SetConnectorId(1);
			conModuleDP.SetHostPath(-1);

			// For every slot whose possible-module list contains this module's reference, the
			// module also offers the slot interface "<interface>[<slot number>]".
			if (newImport) {
				IBuilderConnector3 conModuleDP3 = conModuleDP as IBuilderConnector3;
				foreach (Slot slot in _gsdfile.Slots)
				{
					if (slot.GetPossibleModules().Contains(module.Reference)) {
						conModuleDP3.AddAdditionalInterface(stInterface + "[" + (slot.lNumber).ToString() + "]");
					}
				}
			}

			// Any failure while creating the logical device, e.g. a missing iParameter file, is
			// logged and the module device is still completed.
			try {
				GsdDeviceDescriptionConverter.DeviceID devid = CreateLogicalDevice(_gsdfile, xId, module, data, datafsafe);
				if (devid != null) {
					IBuilderAddLogicalDevice moduleLog = devModule as IBuilderAddLogicalDevice;
					if (moduleLog != null) {
						var logicalDevice = moduleLog.AddLogicalDevice();
						if (datafsafe != null) {
							// Safety modules set the auto insert index of the logical device to 0.
							logicalDevice.SetInsertAutoIndex(0);
						}
						// The returned identity becomes the module's matching logical device and,
						// when supported, also a dependent device.
						logicalDevice.AddMatchingLogicalDevice(devid.type, devid.id, devid.version);
						if (devModule is IBuilderDependentDevice) {
							IBuilderDeviceIdentification devLogicalId = builder.CreateDeviceIdentification(devid.type, devid.id, devid.version);
							(devModule as IBuilderDependentDevice).AddDependentDevice(devLogicalId);
						}
					}
				}
			} catch (Exception ex) {
				string errorMessage = "Error creating logical device for module " + module.Name + ":\n" + ex.Message;
				_errorlog.AddError(_gsdfile, new GsdException(errorMessage));
			}

			// The configuration bytes become a read-only byte array parameter; a module with an
			// empty or missing config gets none.
			byte[] dataConfig = module.Config;
			int nLen = 0;
			if (dataConfig != null)
				nLen = dataConfig.Length;

			if (nLen > 0) {
				string stType = StdTypes.BuildArrayType(BaseTypes.Byte, nLen);
				IBuilderValueType vtConfig = builder.CreateValueType(stType);
				if (dataConfig == null) {
					vtConfig.SetDefaultValue(string.Empty);
				} else {
					vtConfig.SetDefaultValue(ParameterUtil.ByteArrayToByteString(dataConfig));
				}
				SetDownloadParameter(AddModuleParameter(builder, conModuleDP, ModuleParams.ConfigData, stType, vtConfig), AccessRight.ReadOnly);
			}

			// Extended parameter data is added only when the module has user or F bytes; type and
			// default use the same builders as the slave.
			string stUsrPrmDataType = AddUsrPrmDataType(builder, data, datafsafe);
			if (stUsrPrmDataType != null) {
				IBuilderValueType valuetype = BuildUsrPrmDataDefault(builder, data, datafsafe);
				SetDownloadParameter(AddModuleParameter(builder, conModuleDP, ModuleParams.ExtPrmData, stUsrPrmDataType, valuetype));
			}

			// The module index is a stored, non-downloaded value.
			IBuilderValueType valuetypeModule = builder.CreateValueType(ModuleParams.ModuleIndex.Type);
			valuetypeModule.SetDefaultValue(module.Index.ToString("d"));
			SetNoDownloadParameter(AddModuleParameter(builder, conModuleDP, ModuleParams.ModuleIndex, valuetypeModule));

			valuetypeModule = builder.CreateValueType(ModuleParams.SymbolicValues.Type);
			valuetypeModule.SetDefaultValue(module.HasExtUserPrmData.ToString().ToUpperInvariant());
			SetNoDownloadParameter(AddModuleParameter(builder, conModuleDP, ModuleParams.SymbolicValues, valuetypeModule), AccessRight.NoAccess);

			// Channel parameters are derived from the configuration bytes; see
			// CreateGsdModuleChannels.
			CreateGsdModuleChannels(builder, conModuleDP, module, datafsafe);

			// The slave uses this id to reference the module in its adapters.
			return stDeviceIdentification;
		}

		/// <summary>
		/// Asks every external converter for files describing the module; when they return any,
		/// builds a separate logical device description in its own builder, named by a hash of the
		/// configuration and safety data. The identity is returned, and the builder is added to the
		/// converter's list. Throws when a referenced iParameter file or its checksum is missing.
		/// </summary>
		private GsdDeviceDescriptionConverter.DeviceID CreateLogicalDevice(GsdFile gsdfile, string stModuleIdGSD, Module module, byte[] usrdata, byte[] usrdataF) {
			System.Collections.Generic.Dictionary<string, string> devIdMap = new System.Collections.Generic.Dictionary<string, string>();

			string fileName = Path.GetFileName(gsdfile.FileName);
			IGSDData gsdData = ExternalConverter.GSDData.GSDDataFactory.CreateData(gsdfile, module, usrdata, usrdataF);

			// Converter results are merged into one map; a later converter overwrites an earlier
			// one's entry for the same key.
			foreach (IExternalConverter extconv in _externalConverters) {
				if (extconv != null) {
					System.Collections.Generic.Dictionary<string, string> map = null;
					extconv.GenerateDevice(fileName, module.Name, stModuleIdGSD, gsdData, out map);

					foreach (var kvp in map) {
						devIdMap[kvp.Key] = kvp.Value;
					}
				}
			}



			// No files from any converter means no logical device, and the caller skips
			// registration.
			if (devIdMap == null || devIdMap.Count <= 0) return null;
			bool fsafe = usrdataF != null;

			byte[] ipardata = null;

			// The logical device gets its own builder with the same local namespaces.
			var builder = APEnvironment.CreateDeviceDescriptionBuilder();
			builder.SetStringsNamespace(PREFIX_LOCAL);
			builder.SetTypesNamespace(PREFIX_LOCAL);
			builder.SetFilesNamespace(PREFIX_LOCAL);

			string stInfo = "Profibus DP module for slave " + gsdfile.ModelName + " imported from ";
			stInfo += Path.GetFileName(gsdfile.FileName);
			IBuilderStringRef stringrefModelName = builder.AddStringRef(string.Empty, stModuleIdGSD + ".ModelName", module.Name);
			IBuilderStringRef stringrefDescription = builder.AddStringRef(string.Empty, "Module.DeviceDescription", stInfo);
			IBuilderStringRef stringrefVendorName = builder.AddStringRef(string.Empty, "VendorName", gsdfile.VendorName);
			IBuilderFileRef filerefIcon = null;
			string stIcon = null;
			if (!fsafe) {
				stIcon = CreateDeviceIconFile(((Core.IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), ("PELTELOR.ElreVia.DeviceEditorProfibus.Resources.PBModuleSmall.ico")), ("PBModuleSmall.ico"));
			} else {
				stIcon = CreateDeviceIconFile(((Core.IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), ("PELTELOR.ElreVia.DeviceEditorProfibus.Resources.PBFModuleSmall.ico")), ("PBFModuleSmall.ico"));
			}
			// The module icon reference is built with the module and safety flags set.
			filerefIcon = BuildDeviceIcon(builder, stIcon, true, true);
			IBuilderDeviceInfo deviceinfo = builder.CreateDeviceInfo(stringrefModelName, stringrefDescription, stringrefVendorName, string.Empty, null, filerefIcon);
			if (fsafe) {
				deviceinfo.AddCategory(101036);
			}
			// Keys that share a path reuse a single file reference, so each file is added to the
			// builder once.
			Dictionary<string, IBuilderFileRef> fileRefMap = new Dictionary<string, IBuilderFileRef>();
			foreach (var kvp in devIdMap) {
				IBuilderFileRef fileref = null;
				if (!fileRefMap.TryGetValue(kvp.Value, out fileref)) {
					fileref = builder.AddFileRef(string.Empty, PREFIX_LOCAL, kvp.Key, kvp.Value);
					fileRefMap.Add(kvp.Value, fileref);
				}
				deviceinfo.AddFileRef(FILEKEY_COMMON_FILE + kvp.Key, fileref);
			}

			// The iParameter file comes from the module's "iparameterfile" property and is used
			// only for safety modules.
			string iParFileName = module.GetProperty("iparameterfile", null) as string;
			bool bHasSafetyIPar = !string.IsNullOrEmpty(iParFileName);
			uint crc = 0;
			if (bHasSafetyIPar && fsafe) {
				string directory = Path.GetDirectoryName(gsdfile.FileName);
				// A relative name is resolved against the GSD file's folder.
				string filename = System.IO.Path.IsPathRooted(iParFileName) ? iParFileName : System.IO.Path.Combine(directory, iParFileName);
				if (!AuthFile.Exists(filename)) {
					throw new Exception(string.Format("Referenced IPar-File \"{0}\" not found !", iParFileName));
				} else if (!AuthFile.Exists(filename + ".crc")) {
					throw new Exception(string.Format("CRC File for \"{0}\" not found !", iParFileName));
				}

				// The checksum file must hold at least four bytes; see ReadCRC.
				crc = ReadCRC(filename + ".crc");
				IBuilderFileRef filerefIPar = builder.AddFileRef(string.Empty, PREFIX_LOCAL, FILEID_SAFETYIPARDESCRIPTION, filename);
				deviceinfo.AddFileRef(FILEKEY_COMMON_SAFETYIPAR, filerefIPar);
				IBuilderFileRef filerefIParCRC = builder.AddFileRef(string.Empty, PREFIX_LOCAL, FILEID_SAFETYIPARDESCRIPTION_CRC, filename + ".crc");
				deviceinfo.AddFileRef(FILEKEY_COMMON_SAFETYIPAR_CRC, filerefIParCRC);
				// User bytes count into the mapped data only when a safety module has an
				// iParameter file.
				ipardata = usrdata;
			}

			// Size and offset are in bits. With 3 user bytes and 10 F bytes and no iParameter
			// file, the size is 80 and the offset 24; with an iParameter file the size is 104 and
			// the offset 0.
			uint dataMapSize = 0;
			if (ipardata != null) {
				dataMapSize += (uint)(ipardata.Length * 8);
			}
			if (usrdataF != null) {
				dataMapSize += (uint)(usrdataF.Length * 8);
			}
			
			uint dataMapOffset = 0;
			if (!bHasSafetyIPar) {
				if (usrdata != null) {
					dataMapOffset += (uint)(usrdata.Length * 8);
				}
			}
			
			// calculate device unique safety name
			string safetyConfigValue = string.Empty;
			string safetyParameterInfo = string.Empty;

			// The hash input for a safety module is the config bytes, the 4-byte map offset, the F
			// bytes and the 2-byte checksum of the F parameter description, plus four zero bytes
			// and the iParameter checksum when present.
			if (fsafe) {
				List<byte> paramlist = new List<byte>(module.Config);
				// BitConverter writes in the machine's byte order, so offset and checksums enter
				// the hash in that order.
				paramlist.AddRange(BitConverter.GetBytes(dataMapOffset));
				paramlist.AddRange(usrdataF);

				UInt16 crcDescFpars = gsdData.GetFParameterInfo().GetParameterDescCRC();
				paramlist.AddRange(BitConverter.GetBytes(crcDescFpars));
				safetyParameterInfo += "Fpar";

				if (bHasSafetyIPar) {
					paramlist.AddRange(BitConverter.GetBytes(0u));
					paramlist.AddRange(BitConverter.GetBytes(crc));
					safetyParameterInfo += " Ipar";
				}
				safetyConfigValue = CreateMD5String(paramlist.ToArray());
			} else {
				// Standard modules hash only their configuration bytes.
				safetyConfigValue = CreateMD5String(module.Config);
			}

			string devType = fsafe ? "PROFISAFE" : "PROFIBUS";
			string version2part = string.IsNullOrEmpty(safetyParameterInfo) ? string.Empty : string.Format(" {0}", safetyParameterInfo);
			// The id reads e.g. "0000 PROFISAFE Fpar Ipar <32 hex> - 1234 ModuleName" or "0000
			// PROFIBUS <32 hex> - 1234 ModuleName".
			string id = string.Format("0000 {0}{1} {2} - {3} {4}", devType, version2part, safetyConfigValue, string.Format("{0:X4}", _gsdfile.IdentNumber), module.Name);

			string version = "3.4.2.0";

			GsdDeviceDescriptionConverter.DeviceID devid = new DeviceID();
			devid.id = id;
			// Type and version are fixed values; the same type is used for the identification and
			// the connector below.
			devid.type = 151;
			devid.version = version;

			IBuilderDeviceIdentification compatibility = builder.CreateDeviceIdentification(151, id, version);
			IBuilderDevice _nativedevice = builder.CreateDevice(compatibility, deviceinfo);

			IBuilderSlotAdapter adptSlotLevel = _nativedevice.CreateSlotAdapter(1, false);
			// The logical device has one master connector on "Common.LogicalIO" with id 1 and host
			// path -1.
			IBuilderConnector _dpconnectornative = _nativedevice.AddConnector(151, "Common.LogicalIO", adptSlotLevel);
			IBuilderStringRef _DPstrRef = builder.AddStringRef(string.Empty, INTERFACEID_DP_MODULE, INTERFACENAME_DP_MODULE);
			_dpconnectornative.SetInterfaceName(_DPstrRef);
			_dpconnectornative.SetConnectorRole(ConnectorRole.Master);
			_dpconnectornative.SetExplicit(false);
			_dpconnectornative.SetConnectorId(1);
			_dpconnectornative.SetHostPath(-1);

			AddSafetyLibs(_dpconnectornative, fsafe);


			string stUsrPrmDataType = AddUsrPrmDataType(builder, usrdata, usrdataF);
			if (stUsrPrmDataType != null) {
				IBuilderValueType valuetype = BuildUsrPrmDataDefault(builder, usrdata, usrdataF);
				// The map size and offset computed above apply only when the parameter supports
				// IBuilderParameter4.
				IBuilderParameter parDefinition = AddModuleParameter(builder, _dpconnectornative, ModuleParams.ExtPrmData, stUsrPrmDataType, valuetype);
				if (parDefinition is IBuilderParameter4) {
					(parDefinition as IBuilderParameter4).SetLogicalParameter(true);
					(parDefinition as IBuilderParameter4).SetMapSize(dataMapSize);
					(parDefinition as IBuilderParameter4).SetMapOffset(dataMapOffset);
				}

				SetDownloadParameter(parDefinition);
			}
			if (fsafe) {
				// Safety modules get a safety configuration as a custom type; its connector id 1
				// matches the connector above.
				IBuilderAddCustomType addcustomtype = deviceinfo as IBuilderAddCustomType;
				if (addcustomtype != null) {
					SafetyConfig safetyConfig = CreateSafetyConfig(ipardata, usrdataF);
					safetyConfig.ConnectorID = 1;
					ObjectNode oNode = new ObjectNode(safetyConfig);
					addcustomtype.AddCustomType(oNode);
				}
			}
			// Stored builders are exported as their own device descriptions through
			// GetDeviceDescription.
			_devdescbuilders.Add(builder);
			return devid;
		}

		private uint ReadCRC(string filename) {
			// Reads the first four bytes of the checksum file as an unsigned value; BinaryReader
			// reads little-endian and throws when fewer bytes exist.
			using (AuthFileStream fileStream = new AuthFileStream(filename, FileMode.Open, FileAccess.Read)) {
				using (BinaryReader binReader = new BinaryReader(fileStream)) {
					UInt32 res = binReader.ReadUInt32();
					binReader.Close();
					return res;
				}
			}
		}

		/// <summary>
		/// Returns the MD5 hash of the bytes as 32 uppercase hex characters, two per hash byte.
		/// </summary>
		internal static string CreateMD5String(byte[] bytes) {
			MD5 md5 = System.Security.Cryptography.MD5.Create();
			byte[] hash = md5.ComputeHash(bytes);
			StringBuilder sBuilder = new StringBuilder();
			foreach(byte b in hash) {
				sBuilder.AppendFormat("{0:X2}", b);
			}
			return sBuilder.ToString();
		}

		/// <summary>
		/// Describes which parts of the extended parameter data belong to the safety configuration:
		/// the user bytes as a device parameter and the F bytes as a protocol parameter. Each
		/// section starts at bit 0 and spans the whole array in bits; an empty or null array adds
		/// nothing.
		/// </summary>
		private SafetyConfig CreateSafetyConfig(byte[] data, byte[] dataF) {
			SafetyConfig safetyConfig = new SafetyConfig();
			uint userParamDataSize = 0;
			if (data != null) {
				userParamDataSize = (uint)data.Length;
			}
			uint dataFSize = 0;
			if (dataF != null) {
				dataFSize = (uint)dataF.Length;
			}

			if (userParamDataSize > 0 || dataFSize > 0) {
				// safety params for device
				if (userParamDataSize > 0) {
					// Four user bytes give a section of 32 bits under the userParameter component.
					SafetyConfigParameter devSetparams = new SafetyConfigParameter();
					devSetparams.ParamID = ModuleParams.ExtPrmData.Id;
					ExternalConverter.Config.Component comp = new ExternalConverter.Config.Component();
					comp.Path = UsrPrmDataComponents.userParameter.Name;
					ExternalConverter.Config.Section compSec = new ExternalConverter.Config.Section();
					compSec.Length = userParamDataSize * 8;
					compSec.Offset = 0;
					comp.Sections.Add(compSec);
					devSetparams.Components.Add(comp);
					safetyConfig.AddDeviceParameter(devSetparams);
				}


				// F bytes go to the protocol parameters under the FParameter component, e.g. 10
				// bytes give 80 bits.
				if (dataFSize > 0) {
					SafetyConfigParameter protSetparams = new SafetyConfigParameter();
					protSetparams.ParamID = ModuleParams.ExtPrmData.Id;
					ExternalConverter.Config.Component comp = new ExternalConverter.Config.Component();
					comp.Path = UsrPrmDataComponents.FParameter.Name;
					ExternalConverter.Config.Section compSec = new ExternalConverter.Config.Section();
					compSec.Length = dataFSize * 8;
					compSec.Offset = 0;
					comp.Sections.Add(compSec);
					protSetparams.Components.Add(comp);
					safetyConfig.AddProtocolParameter(protSetparams);
				}
			}

			return safetyConfig;
		}

		/********************************************************************************************/

		private void CreateGsdModuleChannels(IBuilder4 builder, IBuilderConnector connector, Module module, byte[] dataF) {
			// Walks the module's configuration identifiers and creates one input or output channel
			// parameter for each described data area, then stores the channel counts. Safety
			// modules read explicit data type bytes after the length bytes; the others build byte
			// or word channel types from the lengths.
			int nInputs = 0;
			int nOutputs = 0;
			byte[] config = module.Config;
			int idx;
			int nLen;

			// Outputs of a safety module are marked as safe produced data; inputs are always
			// consumed data.
			ChannelType channeltype = ChannelType.ProcessDataProduced;
			if (dataF != null) {
				channeltype = ChannelType.SafeProcessDataProduced;
			}

			// idx is also advanced inside the loop for length, type and manufacturer bytes, so
			// each pass starts at the next identifier.
			for (idx = 0; idx < config.Length; idx++) {
				byte b = config[idx];
				// In the special format the low four bits count the manufacturer bytes after the
				// length bytes; in the compact format they hold length minus one.
				nLen = b & 0x0F;
				// Bits 4 and 5 both zero select the special format, where length bytes follow the
				// identifier.
				if ((b & 0x30) == 0) {
					if (dataF != null) {
						int bOutLen = 0;
						int bInLen = 0;
						BitVector32 vecOut = new BitVector32(0);
						// Bit 7 means an output length byte follows and bit 6 an input length
						// byte.
						if ((b & 0x80) == 0x80) {
							idx++;
							vecOut = new BitVector32(config[idx]);
							// Lengths are in bytes here: a length byte 0x41 gives 2 units, doubled
							// to 4 bytes because the words bit is set.
							bOutLen = vecOut[CFGSPECIAL_IOLEN] + 1;
							if (vecOut[CFGSPECIAL_WORDS] == 1) {
								bOutLen *= 2;
							}
						}
						BitVector32 vecIn = new BitVector32(0);
						if ((b & 0x40) == 0x40) {
							idx++;
							vecIn = new BitVector32(config[idx]);
							bInLen = vecIn[CFGSPECIAL_IOLEN] + 1;
							if (vecIn[CFGSPECIAL_WORDS] == 1) {
								bInLen *= 2;
							}
						}
						// Type bytes are read until the output bytes are covered; each loop
						// creates one structured output channel.
						while (bOutLen > 0) {

							int nIdxTypeRef = idx;
							string stSafeType = string.Empty;
							int nReduce = AddModuleChannelType(builder, config, ref idx, bOutLen, out stSafeType);
							// A call that consumes nothing and yields no type stops the loop.
							if (nReduce == 0 && string.IsNullOrEmpty(stSafeType)) break;
							bOutLen -= nReduce;
							SetChannelParameter(AddChannelParameter(builder, connector, ModuleParams.Output, nOutputs, stSafeType, null), channeltype);
							nOutputs++;
							// The type bytes read count against the manufacturer bytes, leaving
							// only the remainder to skip.
							nLen -= (idx - nIdxTypeRef);

						}

						// When the type bytes do not cover all output bytes, one output and one
						// input channel are created with type code 10 for the remaining lengths.
						if (bOutLen > 0) {
							string stSafeType = string.Empty;
							AddModuleChannelType(builder, (byte)10, bOutLen, out stSafeType);
							SetChannelParameter(AddChannelParameter(builder, connector, ModuleParams.Output, nOutputs, stSafeType), channeltype);
							nOutputs++;

							AddModuleChannelType(builder, (byte)10, bInLen, out stSafeType);
							SetChannelParameter(AddChannelParameter(builder, connector, ModuleParams.Input, nInputs, stSafeType), ChannelType.ProcessDataConsumed);
							nInputs++;
						} else {
							// Inputs are read from type bytes the same way once all outputs are
							// covered.
							while (bInLen > 0) {
								int nIdxTypeRef = idx;
								string stSafeType = string.Empty;
								int nReduce = AddModuleChannelType(builder, config, ref idx, bInLen, out stSafeType);
								if (nReduce == 0 && string.IsNullOrEmpty(stSafeType)) break;
								bInLen -= nReduce;
								SetChannelParameter(AddChannelParameter(builder, connector, ModuleParams.Input, nInputs, stSafeType, null), ChannelType.ProcessDataConsumed);
								nInputs++;
								nLen -= (idx - nIdxTypeRef);
							}

							if (bInLen > 0) {
								string stSafeType = string.Empty;
								AddModuleChannelType(builder, (byte)10, bInLen, out stSafeType);
								SetChannelParameter(AddChannelParameter(builder, connector, ModuleParams.Input, nInputs, stSafeType), ChannelType.ProcessDataConsumed);
								nInputs++;
							}
						}
						// Remaining manufacturer bytes are skipped; a count of 15 skips nothing.
						if (nLen < 15) {
							idx += nLen;
						}

					} else {
						// Standard modules read the length bytes only and build byte or word
						// channel types with the unit count, e.g. 0x43 gives four words.
						if ((b & 0x80) == 0x80) {
							idx++;
							BitVector32 vec = new BitVector32(config[idx]);
							string stType = AddModuleChannelType(builder, vec[CFGSPECIAL_WORDS] == 1, vec[CFGSPECIAL_IOLEN] + 1, dataF, module);
							SetChannelParameter(AddChannelParameter(builder, connector, ModuleParams.Output, nOutputs, stType), channeltype);
							nOutputs++;
						}
						if ((b & 0x40) == 0x40) {
							idx++;
							BitVector32 vec = new BitVector32(config[idx]);
							string stType = AddModuleChannelType(builder, vec[CFGSPECIAL_WORDS] == 1, vec[CFGSPECIAL_IOLEN] + 1, dataF, module);
							SetChannelParameter(AddChannelParameter(builder, connector, ModuleParams.Input, nInputs, stType), ChannelType.ProcessDataConsumed);
							nInputs++;

						}
						if (nLen < 15) {
							idx += nLen;
						}
					}
				} else {


					// In the compact format bit 6 selects words and bits 4 and 5 select input and
					// output: 0x53 gives one input channel of four words, and 0x33 gives an input
					// and an output of four bytes each with the same type.
					string stType = AddModuleChannelType(builder, (b & 0x40) == 0x40, nLen + 1, dataF, module);
					if ((b & 0x10) != 0) {
						SetChannelParameter(AddChannelParameter(builder, connector, ModuleParams.Input, nInputs, stType), ChannelType.ProcessDataConsumed);
						nInputs++;
					}
					if ((b & 0x20) != 0) {
						SetChannelParameter(AddChannelParameter(builder, connector, ModuleParams.Output, nOutputs, stType), channeltype);
						nOutputs++;
					}
				}
			}


			// The channel counts are stored as read-only downloaded parameters.
			IBuilderValueType valuetypeInputs = builder.CreateValueType(ModuleParams.NumberOfInputs.Type);
			valuetypeInputs.SetDefaultValue(nInputs.ToString());
			SetDownloadParameter(AddModuleParameter(builder, connector, ModuleParams.NumberOfInputs, valuetypeInputs), AccessRight.ReadOnly);

			valuetypeInputs = builder.CreateValueType(ModuleParams.NumberOfOutputs.Type);
			valuetypeInputs.SetDefaultValue(nOutputs.ToString());
			SetDownloadParameter(AddModuleParameter(builder, connector, ModuleParams.NumberOfOutputs, valuetypeInputs), AccessRight.ReadOnly);
		}
		/********************************************************************************************/

		private int AddModuleChannelType(IBuilder4 builder, byte[] abyConfig, ref int nIndex, int nLen, out string stType) {
			int nRefLen = nLen;
			int nBit = 0;
			List<BaseParameter> slotsettings = new List<BaseParameter>();
			System.Text.StringBuilder sbTypeName = new System.Text.StringBuilder("TChannelSafe");
			while (nLen > 0) {
				// nIndex is advanced before reading, so the caller's index moves onto each type
				// byte.
				nIndex++;
				string stBitType;
				string stNamePart;
				string stBitName;
				int nReduce = AddModuleChannelType(builder, abyConfig[nIndex], nLen, out stBitType, out stNamePart, out stBitName);
				if (nReduce == 0 && string.IsNullOrEmpty(stBitType)) {
					break;
				}
				sbTypeName.Append(stNamePart);
				nLen -= nReduce;
				string description = null;
				// Only the component that completes the length gets the safety I/O description.
				if (nLen <= 0) {
					description = Strings.DPModuleFIO_Desc;
				}
				// Components are named by kind and position, e.g. "Int0" then "DInt1".
				slotsettings.Add(new BaseParameter(null, string.Format("{0}{1:d}", stBitName, nBit) , stBitType, null, description, null));
 				nBit ++;
			}

			stType = sbTypeName.ToString();
			// A struct with the same type sequence is created once per builder and reused by later
			// channels.
			if (!builder.ContainsTypeName(stType))  {
				IBuilderStructType structSafetyChannel = builder.AddStructType(stType);
				foreach (BaseParameter setting in slotsettings) {
					setting.Father = stType;
					AddComponent(builder, structSafetyChannel, setting);
				}
			}


			// Returns how many bytes were covered; 6 requested bytes covered by a 2-byte and a
			// 4-byte type return 6.
			return nRefLen - nLen;
		}
		/********************************************************************************************/

		private int AddModuleChannelType(IBuilder4 builder, byte byType, int nLen, out string stType) {
			string stDummy = string.Empty;
			return AddModuleChannelType(builder, byType, nLen, out stType, out stDummy, out stDummy);
		}
		/********************************************************************************************/

		private int AddModuleChannelType(IBuilder4 builder, byte byType, int nLen, out string stType, out string stDisplayType, out string stComponent) {
			stType = string.Empty;
			stDisplayType = string.Empty;
			stComponent = string.Empty;
			switch ((DPDataTypes)byType) {
				case DPDataTypes.Boolean:
					stType = StdTypes.Bool;
					stDisplayType = BaseTypes.Bool;
					stComponent = "Bit";
					nLen = 1;
					break;
				case DPDataTypes.Int8:
					stType = StdTypes.SInt;
					stDisplayType = BaseTypes.SInt;
					stComponent = "SInt";
					nLen = 1;
					break;
				case DPDataTypes.Int16:
					stType = StdTypes.Int;
					stDisplayType = BaseTypes.Int;
					stComponent = "Int";
					nLen = 2;
					break;
				case DPDataTypes.Int32:
					stType = StdTypes.DInt;
					stDisplayType = BaseTypes.DInt;
					stComponent = "DInt";
					nLen = 4;
					break;
				case DPDataTypes.UInt8:
					// The byte, word and dword bit strings are bitfields of 8, 16 and 32 booleans
					// named Bit0 upward, shared with the other channel-type overload.
					stType = "TBitStringByte";
					stDisplayType = BaseTypes.Byte;
					stComponent = "Byte";
					if (!builder.ContainsTypeName(stType)) {
						IBuilderBitfieldType bitfield = builder.AddBitfieldType(stType, StdTypes.Byte);
						for (int i = 0; i < 8; i++) {
							BaseParameter component = new BaseParameter(stType, string.Format("Bit{0:d}", i), StdTypes.Bool);
							AddComponent(builder, bitfield, component);
						}
					}
					nLen = 1;
					break;
				case DPDataTypes.UInt16:
					stType = "TBitStringWord";
					stDisplayType = BaseTypes.Word;
					stComponent = "Word";
					if (!builder.ContainsTypeName(stType)) {
						IBuilderBitfieldType bitfield = builder.AddBitfieldType(stType, StdTypes.Word);
						for (int i = 0; i < 16; i++) {
							BaseParameter component = new BaseParameter(stType, string.Format("Bit{0:d}", i), StdTypes.Bool);
							AddComponent(builder, bitfield, component);
						}
					}
					nLen = 2;
					break;
				case DPDataTypes.UInt32:
					stType = "TBitStringDWord";
					stDisplayType = BaseTypes.DWord;
					stComponent = "DWord";
					if (!builder.ContainsTypeName(stType)) {
						IBuilderBitfieldType bitfield = builder.AddBitfieldType(stType, StdTypes.DWord);
						for (int i = 0; i < 32; i++) {
							BaseParameter component = new BaseParameter(stType, string.Format("Bit{0:d}", i), StdTypes.Bool);
							AddComponent(builder, bitfield, component);
						}
					}
					nLen = 4;
					break;
				case DPDataTypes.Float32:
					stType = StdTypes.Real;
					stDisplayType = BaseTypes.Real;
					stComponent = "Real";
					nLen = 4;
					break;
				// VisibleString and OctetString take the remaining length as a byte array and
				// return that same length.
				case DPDataTypes.VisibleString:
					stType = BuildModuleChannelType("ByteArray", StdTypes.Byte, nLen, false);
					if (!builder.ContainsTypeName(stType)) {
						builder.AddArrayType(stType, StdTypes.Byte, 0, nLen - 1);
					}
					stDisplayType = string.Format("{0:d}{1}", nLen, "ByteArray");
					stComponent = "VisibleString";
					break;
				case DPDataTypes.OctetString:
					stType = BuildModuleChannelType("ByteArray", StdTypes.Byte, nLen, false);
					if (!builder.ContainsTypeName(stType)) {
						builder.AddArrayType(stType, StdTypes.Byte, 0, nLen - 1);
					}
					stDisplayType = string.Format("{0:d}{1}", nLen, "ByteArray");
					stComponent = "OctetString";
					break;
				// The composite types nest a byte bit string obtained through the same method with
				// type code 5.
				case DPDataTypes.Float32UInt8:
					stType = ("TChannelFloat32UInt8");
					stDisplayType = stType;
					stComponent = "struct";
					if (!builder.ContainsTypeName(stType)) {
						IBuilderStructType _struct = builder.AddStructType(stType);
						BaseParameter component = null;
						component = new BaseParameter(stType, "Float32", StdTypes.Real);
						AddComponent(builder, _struct, component);
						string typeuint8;
						AddModuleChannelType(builder, (byte)5, 1, out typeuint8);
						component = new BaseParameter(stType, "UInt8", typeuint8);
						AddComponent(builder, _struct, component);
					}
					nLen = 5;
					break;
				case DPDataTypes.UInt8UInt8:
					stType = "TUInt8UInt8";
					stDisplayType = stType;
					stComponent = "Struct";
					if (!builder.ContainsTypeName(stType)) {
						IBuilderStructType _struct = builder.AddStructType(stType);
						BaseParameter component = null;
						string typeuint8;
						AddModuleChannelType(builder, (byte)5, 1, out typeuint8);
						component = new BaseParameter(stType, "Byte1", typeuint8);
						AddComponent(builder, _struct, component);
						component = new BaseParameter(stType, "Byte2", typeuint8);
						AddComponent(builder, _struct, component);
					}
					nLen = 2;
					break;
				// The trailer types are fixed 4- and 5-byte arrays regardless of the requested
				// length.
				case DPDataTypes.F_MessageTrailer4Byte:
					nLen = 4;
					stType = BuildModuleChannelType("ByteArray", StdTypes.Byte, nLen, false);
					if (!builder.ContainsTypeName(stType)) {
						builder.AddArrayType(stType, StdTypes.Byte, 0, nLen - 1);
					}
					stDisplayType = string.Format("{0:d}{1}", nLen, "ByteArray");
					stComponent = "OctetString";
					break;
				case DPDataTypes.F_MessageTrailer5Byte:
					nLen = 5;
					stType = BuildModuleChannelType("ByteArray", StdTypes.Byte, nLen, false);
					if (!builder.ContainsTypeName(stType)) {
						builder.AddArrayType(stType, StdTypes.Byte, 0, nLen - 1);
					}
					stDisplayType = string.Format("{0:d}{1}", nLen, "ByteArray");
					stComponent = "OctetString";
					break;
				default:
					throw new System.Exception("unhandled dataytpe: " + byType.ToString());
			}
			return nLen;
		}
		/********************************************************************************************/

		private string AddModuleChannelType(IBuilder4 builder, bool bWord, int nLen, byte[] dataF, Module module) {
			string stPrefix = bWord ? "Word" : "Byte";
			string stBaseType = bWord ? StdTypes.Word : StdTypes.Byte;
			string stBitTypeName = bWord ? "TBitStringWord" : "TBitStringByte";
			// check for f-modules
			bool bFSafeModule = dataF != null && !(dataF.Length < module.F_ParamDataLen);
			int nSafetyDataOffset = 0;
			if (bFSafeModule) {
				const int messageTrailer = 4;
				int nWordWordLen = nLen;
				if (bWord) {
					nWordWordLen *= 2;
				}
				// Four bytes or fewer cannot hold data beyond the trailer, so such areas are
				// treated as standard. Six words give 12 bytes and offset 8: Word0-Word3 are bit
				// strings and Word4-Word5 plain words.
				if (nWordWordLen <= messageTrailer) {
					bFSafeModule = false;
				} else {
					nSafetyDataOffset = nWordWordLen - messageTrailer;
				}
			}

			// The name encodes length, unit and safety, e.g. "TChannel6WordSafe" or
			// "TChannel4Byte".
			string stType = BuildModuleChannelType(stPrefix, stBitTypeName, nLen, bFSafeModule);

			if (!builder.ContainsTypeName(stType))
			{
				// The bit string type is created before any struct that uses it.
				if (!builder.ContainsTypeName(stBitTypeName))
				{
					IBuilderBitfieldType bitfield = builder.AddBitfieldType(stBitTypeName, stBaseType);
					for (int i = bWord ? 16 : 8, j = 0; j < i; j++)
					{
						BaseParameter component = new BaseParameter(stBitTypeName, string.Format("Bit{0:d}", j), StdTypes.Bool);
						AddComponent(builder, bitfield, component);
					}
				}

				if (nLen > 1) {
					int byIdx = 0;
					IBuilderStructType structSafetyChannel = builder.AddStructType(stType);
					string descCompl = Strings.DPModuleFIO_Desc;
					for (int i = 0; i < nLen; i++) {
						BaseParameter component = null;
						if (bFSafeModule && byIdx >= nSafetyDataOffset) {
							component = new BaseParameter(stType, string.Format("{0}{1:d}", stPrefix, i), stBaseType, null, descCompl, null);
						} else {
							component = new BaseParameter(stType, string.Format("{0}{1:d}", stPrefix, i), stBitTypeName);
						}
						AddComponent(builder, structSafetyChannel, component);
						byIdx += bWord ? 2 : 1;
					}
				}
			}

			return stType;
		}
		/********************************************************************************************/

		internal static IBuilderParameter AddChannelParameter(IBuilder builder, IBuilderConnector connector, Parameter parameter, int nChannel, string stType) {
			// Channel parameters append the channel number to name and visible name and add it to
			// the id: channel 3 of a parameter with id 100 gets id 103 and the name "Input3".
			Parameter parChannel = new Parameter(string.Format("{0}{1:D}", parameter.Name, nChannel), parameter.Id + nChannel, stType, string.Format("{0}{1:D}", parameter.VisibleName, nChannel), parameter.Desc);
			return AddParameter(builder, connector, parChannel, null);
		}
		/********************************************************************************************/
		
		internal static IBuilderParameter AddChannelParameter(IBuilder builder, IBuilderConnector connector, Parameter parameter, int nChannel, string stType, string stDesc) {
			// Same as the other overload, but with the given description instead of the
			// parameter's own.
			Parameter parChannel = new Parameter(string.Format("{0}{1:D}", parameter.Name, nChannel), parameter.Id + nChannel, stType, string.Format("{0}{1:D}", parameter.VisibleName, nChannel), stDesc);
			return AddParameter(builder, connector, parChannel, null);
		}
		/********************************************************************************************/

		internal static IBuilderParameter AddParameter(IBuilder builder, IBuilderConnector connector, Parameter parameter, IBuilderValueType defaultvalue)
		{
			return AddParameter(builder, connector, null, parameter, defaultvalue);
		}
		/********************************************************************************************/
		
		internal static IBuilderParameter AddParameter(IBuilder builder, IBuilderConnector connector, string stModule, Parameter parameter, IBuilderValueType defaultvalue)
		{
			// The string reference key is the parameter's NameRef, plus ".<module>" when a module
			// tag is given, and ".Desc" or ".Unit" for the description and unit references.
			string stName = parameter.NameRef;
			if (stModule != null && stModule != string.Empty) {
				stName += "." + stModule;
			}

			IBuilderStringRef stringref = builder.AddStringRef(string.Empty, stName, parameter.VisibleName);
			IBuilderParameter definition = connector.AddParameter(parameter.Id, parameter.Type, stringref, defaultvalue);
			if (parameter.HasDesc) {
				IBuilderStringRef stringrefDescr = builder.AddStringRef(string.Empty, stName + ".Desc", parameter.Desc);
				definition.SetDescription(stringrefDescr);
			}

			if (parameter.HasUnit) {
				IBuilderStringRef stringrefUnit = builder.AddStringRef(string.Empty, stName + ".Unit", parameter.Unit);
				definition.SetUnit(stringrefUnit);
			}
			return definition;
		}
		/********************************************************************************************/

		internal static IBuilderParameter AddParameter(IBuilder builder, IBuilderConnector connector, Parameter parameter, string stType, IBuilderValueType defaultvalue)
		{
			// Copies the parameter with another type, keeping name, id, visible name and
			// description.
			Parameter _parameter = new Parameter(parameter.Name, parameter.Id, stType, parameter.VisibleName, parameter.Desc);
			return AddParameter(builder, connector, null, _parameter, defaultvalue);
		}
		/********************************************************************************************/
		
		internal static IBuilderParameter AddModuleParameter(IBuilder builder, IBuilderConnector connector, Parameter parameter, IBuilderValueType defaultvalue)
		{
			// Module parameters use ".Module" in their string keys so they differ from slave
			// parameters of the same name.
			return AddParameter(builder, connector, "Module", parameter, defaultvalue);
		}
		/********************************************************************************************/
		
		internal static IBuilderParameter AddModuleParameter(IBuilder builder, IBuilderConnector connector, Parameter parameter, string stType, IBuilderValueType defaultvalue)
		{
			Parameter _parameter = new Parameter(parameter.Name, parameter.Id, stType, parameter.VisibleName, parameter.Desc);
			return AddModuleParameter(builder, connector, _parameter, defaultvalue);
		}
		/********************************************************************************************/
		
		internal static IBuilderComponent AddComponent(IBuilder builder, IBuilderAddComponent structtype, BaseParameter component)
		{
			return AddComponent(builder, structtype, null, component);
		}
		/********************************************************************************************/
		
		internal static IBuilderComponent AddComponent(IBuilder builder, IBuilderAddComponent structtype, IBuilderValueType defaultValue, BaseParameter component) {
			// The component's display name, description and unit are registered under NameRef
			// keys, as for parameters.
			IBuilderStringRef stringref = builder.AddStringRef(string.Empty, component.NameRef, component.VisibleName);
			IBuilderComponent stcomponent = structtype.AddComponent(component.Name, component.Type, defaultValue, stringref);
			if (component.HasDesc) {
				IBuilderStringRef stringrefDescr = builder.AddStringRef(string.Empty, component.NameRef + ".Desc", component.Desc);
				stcomponent.SetDescription(stringrefDescr);
			}

			if (component.HasUnit) {
				IBuilderStringRef stringrefUnit = builder.AddStringRef(string.Empty, component.NameRef + ".Unit", component.Unit);
				stcomponent.SetUnit(stringrefUnit);
			}
			return stcomponent;
		}
		/********************************************************************************************/
		
		internal static IBuilderComponent AddComponent(IBuilder builder, IBuilderAddComponent structtype, BaseParameter component, string stType)
		{
			// Copies the component with another type, keeping name, parent, visible name,
			// description and unit.
			BaseParameter _component = new BaseParameter(component.Father, component.Name, stType, component.VisibleName, component.Desc, component.Unit);
			return AddComponent(builder, structtype, _component);
		}
		/********************************************************************************************/

		internal static IBuilderEnum AddEnum(IBuilder builder, IBuilderEnumType enumtype, string stIdentifier, BaseParameter component, string stDefault) {
			// The string key drops spaces and turns every other non-alphanumeric character into
			// 'a', so "x.y z" becomes "xayz".
			string compname = component.NameRef.Replace(" ", "");
			compname = System.Text.RegularExpressions.Regex.Replace(compname, "[^a-zA-Z0-9]", "a");
			IBuilderStringRef stringref = builder.AddStringRef(string.Empty, compname, component.Name);
			IBuilderValueType defaultvalue = builder.CreateValueType(component.Type);
			defaultvalue.SetDefaultValue(stDefault);
			return enumtype.AddEnum(stIdentifier, defaultvalue, stringref);
		}
		/********************************************************************************************/
		
		private void AddBaudrateDefaultTypes(IBuilder builder)
		{
			// Creates two structs with one component per GSD baud rate: a boolean support flag and
			// a DInt maximum response time.
			IBuilderStructType structBaudrates = builder.AddStructType(MasterParams.SupportedBaudrates.Type);

			foreach (BaudrateType baudrate in GsdFile.Baudrates)
			{
				// The visible name splits the enum value at thousands, e.g. 12000 gives "12,00"
				// and 1500 gives "1,500".
				int measure = ((int)baudrate) / 1000;
				int subbase = ((int)baudrate - measure * 1000);
				string stComponent = BuildBaudrateComponent(baudrate);
				BaseParameter component = new BaseParameter(MasterParams.SupportedBaudrates.Type, stComponent, StdTypes.Bool, string.Format("{0},{1:D2}", measure, subbase), null, null);
				AddComponent(builder, structBaudrates, component);
			}

			structBaudrates = builder.AddStructType(MasterParams.DefaultsMaxTsdr.Type);
			foreach ( BaudrateType baudrate in GsdFile.Baudrates)
			{
				int measure = ((int)baudrate) / 1000;
				int subbase = ((int)baudrate - measure * 1000);
				string stComponent = BuildBaudrateComponent(baudrate);
				BaseParameter component = new BaseParameter(MasterParams.DefaultsMaxTsdr.Type, stComponent, StdTypes.DInt, string.Format("{0},{1:D2}", measure, subbase), null, null);
				AddComponent(builder, structBaudrates, component);
			}
		}
		/********************************************************************************************/

		private string AddUsrPrmDataType(IBuilder4 builder, byte[] data, byte[] dataF) {
			// Returns the name of a struct type for the user and F bytes, creating it on first
			// use, or null when both arrays are null or empty.
			int nLen = 0;
			if (data != null) {
				nLen = data.Length;
			}
			int nLenF = 0;
			if (dataF != null) {
				nLenF = dataF.Length;
			}
			// determine datatype
			string stUsrPrmDataType = null;

			if (nLen > 0 || nLenF > 0)
			{
				// The name carries both lengths, e.g. 3 user and 10 F bytes give "<base>_3_10", so
				// different lengths get different types.
				stUsrPrmDataType = BuildUsrPrmDataType(SlavePrmDataComponents.userPrmData.Type, nLen, nLenF);
				if (!builder.ContainsTypeName(stUsrPrmDataType))
				{
					IBuilderStructType structData = builder.AddStructType(stUsrPrmDataType);
					if (nLen > 0)
					{
						string stType = StdTypes.BuildArrayType(BaseTypes.Byte, nLen);
						AddComponent(builder, structData, UsrPrmDataComponents.userParameter, stType);
					}
					if (nLenF > 0)
					{
						string stType = StdTypes.BuildArrayType(BaseTypes.Byte, nLenF);
						AddComponent(builder, structData, UsrPrmDataComponents.FParameter, stType);
					}
				}
			}

			return stUsrPrmDataType;
		}
		/********************************************************************************************/
		
		internal static string BuildModuleChannelType(string stBaseType, string stSimpleType, int nLen, bool bSafe)
		{
			// A single unit uses the simple type unchanged; otherwise the name is
			// "TChannel<length><base>" with "Safe" appended for safety channels.
			if (nLen == 1) return stSimpleType;
			return string.Format("TChannel{0:d}{1}{2}", nLen, stBaseType, bSafe ? "Safe" : "");
		}
		/********************************************************************************************/
		
		internal static string BuildUsrPrmDataType(string stBaseType, int nLen, int nLenF)
		{
			// E.g. base "T", 3 user bytes and no F bytes give "T_3_0".
			return string.Format("{0}_{1:d}_{2:d}", stBaseType, nLen, nLenF);
		}

		private IBuilderFileRef BuildDeviceImage(IBuilder builder) {
			// The image is referenced only when the GSD file names one and the file exists;
			// otherwise the device info gets null.
			string stDeviceImage = _gsdfile.DeviceImagePath;
			IBuilderFileRef filerefImage = null;
			if (stDeviceImage != null && AuthFile.Exists(stDeviceImage)) {
				filerefImage = builder.AddFileRef(string.Empty, PREFIX_LOCAL, FILEID_DEVICEIMAGE, stDeviceImage);
			}
			return filerefImage;
		}
		/********************************************************************************************/

		internal static string CreateDeviceIconFile(System.Drawing.Icon icon, string stIcon) {
			// Saves the icon under the given name in the temporary folder, replacing a file of
			// that name. Returns null when the icon is null or saving fails, so BuildDeviceIcon
			// then adds no reference.
			string stIconFile = null;
			if (icon != null) {
				stIconFile = Path.GetTempPath() + stIcon;
				AuthFileStream os = AuthFile.Open(stIconFile, FileMode.Create, FileAccess.Write);
				try {
					icon.Save(os);
				} catch {
					stIconFile = null;
				} finally {
					os.Close();
				}
			}
			return stIconFile;
		}
		/********************************************************************************************/
		
		internal static IBuilderFileRef BuildDeviceIcon(IBuilder builder, string stFile, bool bModule, bool bSaftey) {
			// The file id is "DeviceIcon" with ".Module" and ".Safety" appended by the flags; a
			// missing or null file gives a null reference.
			IBuilderFileRef filerefIcon = null;
			if (stFile != null && AuthFile.Exists(stFile))
			{
				string stId = FILEID_DEVICEICON;
				if (bModule) stId += ".Module";
				if (bSaftey) stId += ".Safety";
				filerefIcon = builder.AddFileRef(string.Empty, PREFIX_LOCAL, stId, stFile);
			}
			return filerefIcon;
		}
		/********************************************************************************************/
		
		private IBuilderValueType BuildMasterPrmSetDefault(IBuilder builder) {
			// Returns null when the GSD file has no default baud rate. The defaults utility gets
			// the baud rate before any timing value is read, and timing values below zero are left
			// out of the value.
			BaudrateType baudrate = _gsdfile.DefaultBaudrate;
			if (((int)baudrate) == 0) return null;
			
			_gsdutil.Baudrate = baudrate;
			IBuilderValueType structMasterPrmSet = builder.CreateValueType(MasterParams.MasterPrmSet.Type);

			// The bus parameter length is always 24, and the error-action flag is always set.
			structMasterPrmSet.AddElementValue(MasterPrmComponents.busParaLen.Name, "24");
			structMasterPrmSet.AddElementValue(MasterPrmComponents.baudrate.Name, GsdDefaultsUtility.GetBaudrateData(baudrate).ToString());
			if (_gsdutil.SlotTime >= 0)
				structMasterPrmSet.AddElementValue(MasterPrmComponents.tSlot.Name, _gsdutil.SlotTime.ToString("d"));
			if (_gsdutil.MinTsdr >= 0)
				structMasterPrmSet.AddElementValue(MasterPrmComponents.minTsdr.Name, _gsdutil.MinTsdr.ToString("d"));
			if (_gsdutil.MaxTsdr >= 0)
				structMasterPrmSet.AddElementValue(MasterPrmComponents.maxTsdr.Name, _gsdutil.MaxTsdr.ToString("d"));
			if (_gsdutil.Tqui >= 0)
				structMasterPrmSet.AddElementValue(MasterPrmComponents.tQui.Name, _gsdutil.Tqui.ToString("d"));
			if (_gsdutil.Tset >= 0)
				structMasterPrmSet.AddElementValue(MasterPrmComponents.tSetup.Name, _gsdutil.Tset.ToString("d"));
			if (_gsdutil.Ttr >= 0)
				structMasterPrmSet.AddElementValue(MasterPrmComponents.ttr.Name, _gsdutil.Ttr.ToString("d"));
			if (_gsdutil.GapUpdateFactor >= 0)
				structMasterPrmSet.AddElementValue(MasterPrmComponents.g.Name, _gsdutil.GapUpdateFactor.ToString("d"));
			if (_gsdutil.MaxRetryLimit >= 0)
				structMasterPrmSet.AddElementValue(MasterPrmComponents.maxRetryLimit.Name, _gsdutil.MaxRetryLimit.ToString("d"));
			structMasterPrmSet.AddElementValue(MasterPrmComponents.bpFlag.Name, BpFlagType.ErrorAction.ToString("d"));
			if (_gsdutil.MinSlaveInterval >= 0)
				structMasterPrmSet.AddElementValue(MasterPrmComponents.minSlaveInterval.Name, _gsdutil.MinSlaveInterval.ToString("d"));
			if (_gsdutil.PollTimeout >= 0)
				structMasterPrmSet.AddElementValue(MasterPrmComponents.pollTimeout.Name, _gsdutil.PollTimeout.ToString("d"));
			if (_gsdutil.DataControlTime >= 0)
				structMasterPrmSet.AddElementValue(MasterPrmComponents.dataControlTime.Name, _gsdutil.DataControlTime.ToString("d"));
			return structMasterPrmSet;
		}
		/********************************************************************************************/
		
		internal static IBuilderValueType BuildUsrPrmDataDefault(IBuilder builder, byte[] data, byte[] dataF)
		{
			// Returns null when both arrays are empty; otherwise each present array is stored as a
			// byte string under its component.
			int nLen = 0;
			if (data != null) {
				nLen = data.Length;
			}
			int nLenF = 0;
			if (dataF != null) {
				nLenF = dataF.Length;
			}

			IBuilderValueType structUsrPrmData = null;
			if (nLen > 0 || nLenF > 0)
			{
				structUsrPrmData = builder.CreateValueType(SlavePrmDataComponents.userPrmData.Type);
				if (nLen > 0)
				{
					structUsrPrmData.AddElementValue(UsrPrmDataComponents.userParameter.Name, ParameterUtil.ByteArrayToByteString(data));
				}
				if (nLenF > 0)
				{
					structUsrPrmData.AddElementValue(UsrPrmDataComponents.FParameter.Name, ParameterUtil.ByteArrayToByteString(dataF));
				}
			}
			return structUsrPrmData;
		}
		/********************************************************************************************/
		
		private IBuilderValueType BuildSlavePrmDataDefault(IBuilder builder, byte[] data, byte[] dataF)  {
			// Station status, both watchdog factors and minTsdr are fixed defaults of 136, 10, 10
			// and 11; the group component gets no default here.
			IBuilderValueType structSlavePrmData = builder.CreateValueType(SlaveParams.SlavePrmData.Type);
			int stat = 136;
			structSlavePrmData.AddElementValue(SlavePrmDataComponents.stationStatus.Name, stat.ToString("d"));
			
			// Watchdog time value = watchdog time value in ms / 10 ms.
			// The merge factor can have a value between 1 and 255 (default = 10).

			structSlavePrmData.AddElementValue(SlavePrmDataComponents.wdFact1.Name, "10");
			structSlavePrmData.AddElementValue(SlavePrmDataComponents.wdFact2.Name, "10");

			// minTSDR = m * Timing_Analysis_value [Bittimes] + A_minTSDR [Bittimes]
			// A_minTSDR is the additional time that the slave requires for its conversion from 
			// a received message to a response [ fixed and read-only ];
			// m is the multiplication factor dependent upon the current Baudrate [ fixed and read-only ];
			// Timing_Analysis_value is the minimum   
			// required time to   response of the slave

			structSlavePrmData.AddElementValue(SlavePrmDataComponents.minTsdr.Name, "11");
			// The ident number is stored as a two-byte value from
			// ParameterUtil.BuildMotorolaValue.
			structSlavePrmData.AddElementValue(SlavePrmDataComponents.identNumber.Name, ParameterUtil.ByteArrayToByteString(ParameterUtil.BuildMotorolaValue(_gsdfile.IdentNumber, 2)));

			IBuilderValueType valueUserPrm = BuildUsrPrmDataDefault(builder, data, dataF);
			if (valueUserPrm != null)
			{
				structSlavePrmData.AddElementValue(SlavePrmDataComponents.userPrmData.Name, valueUserPrm);
			}
			return structSlavePrmData;
		}
		/********************************************************************************************/
		
		private IBuilderValueType BuildeSlavePrmSetDefault(IBuilder builder) {
			// Slave flags come from BuildSlFlagsDefault, the other values from the GSD file; the
			// additional flags and reserved components get no default.
			IBuilderValueType structSlavePrmSet = builder.CreateValueType(SlaveParams.SlavePrmSet.Type);
			structSlavePrmSet.AddElementValue(SlavePrmComponents.slFlag.Name, BuildSlFlagsDefault().ToString("d"));
			structSlavePrmSet.AddElementValue(SlavePrmComponents.slaveType.Name, _gsdfile.SlaveType);
			structSlavePrmSet.AddElementValue(SlavePrmComponents.maxDiagDataLen.Name, _gsdfile.MaxDiagLen.ToString("d"));
			structSlavePrmSet.AddElementValue(SlavePrmComponents.maxAlarmLen.Name, _gsdfile.MaxAlarmLen.ToString("d"));
			structSlavePrmSet.AddElementValue(SlavePrmComponents.maxChannelDataLen.Name, _gsdfile.MaxChannelDataLength.ToString("d"));
			structSlavePrmSet.AddElementValue(SlavePrmComponents.diagUpdDelay.Name, _gsdfile.DiagUpdDelay.ToString("d"));
			structSlavePrmSet.AddElementValue(SlavePrmComponents.alarmMode.Name, _gsdfile.AlarmMode.ToString("d"));
			return structSlavePrmSet;
		}
		/********************************************************************************************/
		
		internal static IBuilderValueType BuildeSlaveDiagDefault(IBuilder builder, int nExtDiagLen) {
			// All standard diagnosis bytes default to 0, and extended diagnosis, when present, is
			// its length followed by that many zero bytes.
			IBuilderValueType structSlaveDiag = builder.CreateValueType(SlaveParams.SlaveDiag.Type);

			structSlaveDiag.AddElementValue(SlaveDiagComponents.Status1.Name, "0");
			structSlaveDiag.AddElementValue(SlaveDiagComponents.Status2.Name, "0");
			structSlaveDiag.AddElementValue(SlaveDiagComponents.Status3.Name, "0");
			structSlaveDiag.AddElementValue(SlaveDiagComponents.MasterAddress.Name, "0");
			structSlaveDiag.AddElementValue(SlaveDiagComponents.IdentNumberHigh.Name, "0");
			structSlaveDiag.AddElementValue(SlaveDiagComponents.IdentNumberLow.Name, "0");

			if (nExtDiagLen > 0)
			{
				structSlaveDiag.AddElementValue(SlaveDiagComponents.ExtDiagLen.Name, nExtDiagLen.ToString("d"));
				byte[] abyData = new byte[nExtDiagLen];
				structSlaveDiag.AddElementValue(SlaveDiagComponents.ExtDiag.Name, ParameterUtil.ByteArrayToByteString(abyData));
			}
			return structSlaveDiag;
		}
		/********************************************************************************************/
		
		internal static string BuildBaudrateComponent(BaudrateType baudrate) {
			// Component names are the baud rate prefix followed by the enum value in decimal.
			return string.Format("{0}{1:D}", MasterParams.PREFIX_BAUDRATE, baudrate);
		}
		/********************************************************************************************/
		
		private string GetExtDiagType(out int nExtDiagLen) {
			// The first six diagnosis bytes are the standard ones, so MaxDiagLen 32 leaves 26
			// extended bytes. A declared length of 6 or less gives none; when no length is
			// declared, 238 is used.
			nExtDiagLen = (int)(_gsdfile.MaxDiagLen - 6);
			if (nExtDiagLen <= 0)
			{
				if (_gsdfile.HasMaxDiagLen)
				{
					nExtDiagLen = 0;
				}
				else
				{
					nExtDiagLen = 238;
				}
			}
			if (nExtDiagLen > 0)
			{
				return StdTypes.BuildArrayType(BaseTypes.Byte, nExtDiagLen);
			}
			return null;
		}
		#endregion
		#region SetParameters
		/********************************************************************************************/
		
		internal static void SetChannelParameter(IBuilderParameter parameter, ChannelType channeltype) {
			// The assertion only runs in debug builds; other channel types still receive the
			// attributes below.
			System.Diagnostics.Debug.Assert(channeltype == ChannelType.ProcessDataConsumed || channeltype == ChannelType.ProcessDataProduced || channeltype == ChannelType.SafeProcessDataProduced);

			parameter.SetAttributeChannel(channeltype);
			parameter.SetAttributeDownload(true);
			parameter.SetAttributeFunctional(false);
			parameter.SetAttributeOfflineAccess(AccessRight.ReadWrite);
			// Only standard produced outputs are writable online; inputs and safe outputs are
			// read-only online.
			if (channeltype == ChannelType.ProcessDataProduced) {
				parameter.SetAttributeOnlineAccess(AccessRight.ReadWrite);
			} else {
				parameter.SetAttributeOnlineAccess(AccessRight.ReadOnly);
			}
		}
		/********************************************************************************************/
		
		internal static void SetNoDownloadParameter(IBuilderParameter parameter) {
			SetNoDownloadParameter(parameter, AccessRight.ReadOnly);
		}
		/********************************************************************************************/
		
		internal static void SetNoDownloadParameter(IBuilderParameter parameter, AccessRight arOffline) {
			// Not downloaded, no channel and no online access; only the offline right varies.
			parameter.SetAttributeChannel(ChannelType.NoChannel);
			parameter.SetAttributeDownload(false);
			parameter.SetAttributeFunctional(false);
			parameter.SetAttributeOfflineAccess(arOffline);
			parameter.SetAttributeOnlineAccess(AccessRight.NoAccess);
		}
		/********************************************************************************************/
		
		internal static void SetDownloadParameter(IBuilderParameter parameter, AccessRight offineaccess, AccessRight onlineaccess) {
			// Downloaded without a channel; both access rights are chosen by the caller.
			parameter.SetAttributeChannel(ChannelType.NoChannel);
			parameter.SetAttributeDownload(true);
			parameter.SetAttributeFunctional(false);
			parameter.SetAttributeOfflineAccess(offineaccess);
			parameter.SetAttributeOnlineAccess(onlineaccess);
		}
		/********************************************************************************************/
		
		internal static void SetDownloadParameter(IBuilderParameter parameter, AccessRight offineaccess) {
			// The online right defaults to read-only.
			SetDownloadParameter(parameter, offineaccess, AccessRight.ReadOnly);
		}
		/********************************************************************************************/
		
		internal static void SetDownloadParameter(IBuilderParameter parameter) {
			// The common case: writable offline, read-only online.
			SetDownloadParameter(parameter, AccessRight.ReadWrite);
		}
		/********************************************************************************************/
		
		internal static void SetDiagParameter(IBuilderParameter parameter, DiagType diagType, AccessRight offineaccess, AccessRight onlineaccess) {
			// Unlike the other setters this throws InvalidOperationException when the parameter
			// does not support IBuilderParameter2.
			IBuilderParameter2 parameter2 = parameter as IBuilderParameter2;
			if (!(parameter is IBuilderParameter2)) {
				throw new InvalidOperationException("Diag attribute can be set for IBuilderParameter2 only");
			}
			parameter2.SetAttributeDiag(diagType);
			parameter.SetAttributeDownload(true);
			parameter.SetAttributeFunctional(false);
			parameter.SetAttributeOfflineAccess(offineaccess);
			parameter.SetAttributeOnlineAccess(onlineaccess);
		}
		
		private byte BuildSlFlagsDefault()
		{
			// Active is always set; the DPV1 data types, DPV1 support and fail-safe flags are
			// added from the GSD file.
			SlFlagType slflags = SlFlagType.Active;
			if (_gsdfile.Dpv1DataTypes) slflags |= SlFlagType.DPV1_Data_Types;
			if (_gsdfile.IsDPV1Slave) slflags |= SlFlagType.DPV1_Supported;
			if (_gsdfile.FailSafe) slflags |= SlFlagType.Fail_Safe;
			return (byte)slflags;
		}

		private const uint SDDTAG_LIST_DATA_CONST = 0x1111DACC;
		private const uint SDDTAG_LIST_DATA_REF = 0x1111DAFF;
		private const uint SDDTAG_DATA_CONST = 0x2222DACC;
		private const uint SDDTAG_DATA_REF = 0x2222DAFF;
		private const uint SDDTAG_DATA_DATA = 0x2222DA7A;

		/// <summary>
		/// Writes one parameter default into the stream at its position. Bitfields change only
		/// their bits in the current byte, appending a zero byte at the end of the stream; other
		/// types write Size bytes, most significant first.
		/// </summary>
		private void SetUserPrmData(System.IO.MemoryStream data, ExtUserPrmData prmData) {
			DataType dataType = prmData.DataType;
			if (dataType.IsBitfield) {
				int nValue = 0;
				int nDefault = (int)prmData.Default;
				if (data.Position >= data.Length) {
					data.WriteByte(0);
				} else {
					nValue = data.ReadByte();
				}
				// The position moves back one byte so the merged value overwrites the byte just
				// read or appended.
				data.Seek(-1, System.IO.SeekOrigin.Current);
				int nBitMask = PrmDataUtil.CreateBitMask(dataType.FirstBit, dataType.LastBit);
				nValue &= ~nBitMask;
				// Shift binds tighter than &, so the default is shifted first and then masked;
				// with mask 0x0C, default 1 and old byte 0xFF the result is 0xF3 | 0x04 = 0xF7.
				nValue |= nDefault << dataType.FirstBit & nBitMask;
				System.Diagnostics.Debug.Assert(nValue <= byte.MaxValue);
				data.WriteByte((byte)nValue);
			} else {
				int value = (int)prmData.Default;
				// Value 0x1234 with Size 2 writes 0x12 then 0x34.
				for (int i = dataType.Size - 1; i >= 0; i--) {
					int idx = value & (0xFF << i*8);
					data.WriteByte((byte)((idx >> i * 8) & 0xFF)); 
				}
			}
		}
		#endregion


		#region IDeviceDescriptionConverter2 Members

		public uint[] ResponsibleDeviceTypes {
			get {
				// This converter reports itself responsible only for the DP slave type.
				return new uint[] {(uint)ModuleTypeIds.DpSlave};
			}
		}

		#endregion

		#region IDeviceDescriptionConverter3 Members
		/// <summary>
		/// The import plugin version written into each slave builder and compared against on
		/// reimport.
		/// </summary>
		private readonly System.Version import3500 = new Version(3, 5, 0, 0);

		public bool CheckUpdateImportFile(System.Version PluginVersionInstalled, IDeviceDescription devdesc)
		{
			// Update is needed when a description already has matching logical devices but no
			// dependent devices, or when it was imported by a plugin older than 3.5.0.0.
			if (devdesc is IDeviceDescription8) {
				IDeviceDescription8 m = devdesc as IDeviceDescription8;
				if (m.MatchingLogicalDevices.Length > 0) {
					if (m.DependentDevices.Length == 0) {
						return true;
					}
				}
			}

			return PluginVersionInstalled < import3500;
		}

		/// <summary>
		/// Reimport needs no preparation or finishing step; each ReImport is a full Import.
		/// </summary>
		public void StartReImport() {
		}


		public void EndReImport() {			
		}

		/// <summary>
		/// Every description gets the same version, whatever it contains.
		/// </summary>
		public System.Version GetImportPluginVersion(IDeviceDescription devdesc) {
			return import3500;
		}

		/// <summary>
		/// Reimports the stream without a notification handler; the existing description is not
		/// read.
		/// </summary>
		public bool ReImport(System.IO.Stream stream, string stStreamName, IDeviceDescription devdesc) {
			return Import(stream, stStreamName);
		}
		#endregion
	}

	
/*******************************************************************************************/
}
