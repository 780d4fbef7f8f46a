/*
 * Translates a parsed GSDML device description into builder calls that produce a device
 * description. The result has connectors for the device, modules and submodules, and parameters
 * for submodule configuration, diagnostics, IO mapping, record data and F-parameters, plus
 * category and file references. A DeviceBuilder is made either around a caller's builder and
 * device or around a converter alone, in which case it creates its own builder with local
 * namespaces; all creation methods then share the type, value, text and graphics factories set up
 * in the constructor. Parameter IDs come from ParamIDFactory keyed by a running submodule number,
 * so the order in which submodules are passed decides their IDs. For submodules handled by
 * external converters, CreateLogicalDevice runs every converter, looks for iPar description files
 * beside the GSD file and builds a separate logical device in a fresh inner DeviceBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.IOLink;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config;
using  PELTELOR.ElreVia.ProfinetIO.ExternalConverter.GSDData;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	///<summary>Device builder to build descriptions using an IBuilder()</summary>
	 
	internal class DeviceBuilder
	{
		/// <summary>
		/// Namespace given to strings, types and files of a builder created by the converter-only
		/// constructor; file references added in this class pass the same text "local" literally.
		/// </summary>
		public static readonly string PREFIX_LOCAL = "local";
		public static readonly string PREFIX_COMMON = "Common";

		public static readonly string FILEID_NATIVEDESCRIPTION = "NativeDescription";
		public static readonly string FILEID_SAFETYIPARDESCRIPTION = "SafetyIParDescription";
		public static readonly string FILEID_SAFETYIPARDESCRIPTION_CRC = "SafetyIParDescriptionCRC";
		public static readonly string FILEID_DEVICEIMAGE = "DeviceImage";
		public static readonly string FILEID_DEVICEICON = "DeviceIcon";

		/// <summary>
		/// Key prefix for file references on a logical device's info: each converter file key "X"
		/// becomes "Common.File.X", and the two safety keys below become
		/// "Common.File.SafetyIParDescription" and "Common.File.SafetyIParDescriptionCRC".
		/// </summary>
		public static readonly string FILEKEY_COMMON_FILE = PREFIX_COMMON + ".File.";
		public static readonly string FILEKEY_COMMON_SAFETYIPAR = FILEKEY_COMMON_FILE + FILEID_SAFETYIPARDESCRIPTION;
		public static readonly string FILEKEY_COMMON_SAFETYIPAR_CRC = FILEKEY_COMMON_FILE + FILEID_SAFETYIPARDESCRIPTION_CRC;

		public const int ParentConnectorID = 0;
		public const int LegacyParentConnectorID = 1;
		/// <summary>
		/// Config versions in packed hex form; CreateConfigVersion writes "16#03050900", which is
		/// the same value as ConfigVersion3590.
		/// </summary>
		internal const uint ConfigVersion3510 = 0x03050100u;
		internal const uint ConfigVersion3590 = 0x03050900u;

		///<summary>device builder</summary>
		private IBuilderDevice2 _device;
		///<summary>device builder</summary>
		public IBuilderDevice2 Device
		{
			get { return _device; }
			private set { _device = value; }
		}
		///<summary>builder instance</summary>
		private IBuilder3 _builder;
		///<summary>builder instance</summary>
		public IBuilder3 Builder
		{
			get { return _builder; }
			private set { _builder = value; }
		}
		
		/// <summary>type factory</summary>
		private TypeFactory _typeFactory;
		/// <summary>type factory</summary>
		internal TypeFactory TypeFactory
		{
			get { return _typeFactory; }
			private set { _typeFactory = value; }

		}

		/// <summary>value factory</summary>
		private ValueFactory _valueFactory;
		/// <summary>value factory</summary>
		internal ValueFactory ValueFactory
		{
			get { return _valueFactory; }
			private set { _valueFactory = value; }

		}

		///<summary>text factory</summary>
		private StringRefFactory _textFactory;
		///<summary>text factory</summary>
		internal StringRefFactory TextFactory
		{
			get { return _textFactory; }
			private set { _textFactory = value; }
		}

		///<summary>graphics factory</summary>
		private GraphicItemFactory _graphicsFactory;
		///<summary>graphics factory</summary>
		internal GraphicItemFactory GraphicsFactory
		{
			get { return _graphicsFactory; }
			private set { _graphicsFactory = value; }
		}

		///<summary>structured IO mapping</summary>
		private bool _structuredIO;
		///<summary>structured IO mapping</summary>
		public bool StructuredIO
		{
			// When true, CreateSubmodules maps each submodule's inputs and outputs as one
			// structured parameter per direction; when false, as one parameter per data item. The
			// default is read from ProfinetCustomization in both constructors, and callers may
			// change it before building submodules.
			get { return _structuredIO; }
			set { _structuredIO = value; }
		}

		/// <summary>
		/// Supplies schema-version filtering and logical device types, and collects every external
		/// submodule converter used. CreateGlobalSubmodules skips schema filtering when it is null.
		/// </summary>
		private readonly GsdmlDeviceDescriptionConverter _devdescConverter;

		/// <summary>
		/// Filled by ExternalConverterFactories on first read and kept for the lifetime of this
		/// builder.
		/// </summary>
		private IEnumerable<IConverterFactory> _externalConverterFactories;

		private string _fileName = string.Empty;
		/// <summary>
		/// GSD file name; used as the native description file of global submodule devices and for
		/// the older iPar SDD file name scheme.
		/// </summary>
		public string FileName
		{
			get { return _fileName; }
			set { _fileName = value; }
		}

		private string _filePath = string.Empty;
		/// <summary>
		/// Directory in which TryGetIParSDD looks for an "iParSDD" subfolder.
		/// </summary>
		public string FilePath
		{
			get { return _filePath; }
			set { _filePath = value; }
		}

		/// <summary>create new string ref with ID and new Value</summary>
		/// <param name="stLanguage"></param>
		/// <param name="stIdentifier"></param>
		/// <param name="stValue"></param>
		/// <returns></returns>
		private IBuilderStringRef CreateStringRef(string stLanguage, string stIdentifier, string stValue)
		{
			return _textFactory.CreateStringRef(stIdentifier, stValue);
		}

		///<summary>get string ref with ID and new Value</summary>
		private IBuilderStringRef GetStringRef(string stLanguage, string stIdentifier, string stValue)
		{
			return _textFactory.GetStringRef(stIdentifier, stValue);
		}

		/// <summary>
		/// Construct data necessary to build descriptions.
		/// </summary>
		/// <param name="builder">Builder to use the type and text factories on.</param>
		/// <param name="device">The newly created device that we are currently composing.</param>
		/// <param name="textFactory">The text factory that can be used to create string references.</param>
		/// <param name="graphicsFactory">The graphic item factory used to creat needed Icon Bitmaps</param>
		internal DeviceBuilder(IBuilder3 builder, IBuilderDevice2 device,
			StringRefFactory textFactory, GraphicItemFactory graphicsFactory, GsdmlDeviceDescriptionConverter devdescConverter)
		{
			// This form works on a device the caller already created and shares the caller's text
			// and graphics factories, so names and icons go through the same factories as the
			// caller's other output.
			this.Device = device;
			this.TextFactory = textFactory;
			this.GraphicsFactory = graphicsFactory;
			this.Builder = builder;

			// init factories
			this.TypeFactory = new TypeFactory(builder, TextFactory);
			this.ValueFactory = new ValueFactory(builder);
			_devdescConverter = devdescConverter;
			_structuredIO = ProfinetCustomization.IsStructuredIOEnabled;
		}

		/// <summary>
		/// Construct data necessary to build descriptions.
		/// </summary>
		/// <param name="devdescConverter">The converter that provides the GSD data.</param>
		internal DeviceBuilder(GsdmlDeviceDescriptionConverter devdescConverter)
		{
			// Creates a new builder per DeviceBuilder and leaves Device unset, so only methods
			// that work through Builder and the factories, such as the private
			// CreateLogicalDevice, can be used with this form.
			this.Builder = APEnvironment.CreateDeviceDescriptionBuilder();
			this.Builder.SetStringsNamespace(PREFIX_LOCAL);
			this.Builder.SetTypesNamespace(PREFIX_LOCAL);
			this.Builder.SetFilesNamespace(PREFIX_LOCAL);

			// Text and graphics factories read from the converter's GSD, so names and images
			// resolve against the same profile the converter holds.
			this.TextFactory = new StringRefFactory(Builder, devdescConverter.GSD);
			this.GraphicsFactory = new GraphicItemFactory(Builder, devdescConverter.GSD);

			// init factories
			this.TypeFactory = new TypeFactory(Builder, TextFactory);
			this.ValueFactory = new ValueFactory(Builder);
			_devdescConverter = devdescConverter;
			_structuredIO = ProfinetCustomization.IsStructuredIOEnabled;
		}

		/// <summary>
		/// Prefixed to the global ID of a submodule whose ID is also used by a module item, so
		/// CreateGlobalSubmodules registers the two under different IDs.
		/// </summary>
		internal const string DUPLICATE_SUBMODULEID_PREFIX = "DPL677C478D-F8A4-4285-964D-86D1CFA50C78  ";
		#region device connector
		/// <summary> generate connector of Profinet device </summary>
		internal IBuilderConnector CreateDeviceChildConnector(int connectorID, string interfaceName)
		{
			// The child connector gets a single-slot adapter from the device; all child connectors
			// in this region set host path -1, while the parent connector takes its host path from
			// the caller.
			IBuilderSlotAdapter varAdapter
				= Device.CreateSlotAdapter(1, false);

			IBuilderConnector connector = Device.AddConnector(
				(int)ConnectorClass.PROFINET,
				interfaceName,
				varAdapter);
			connector.SetConnectorRole(ConnectorRole.CRChild);

			//according to PROFINET_2_2_23451v15_AA_Draft_GSDML_Specification_Part_2.pdf
			connector.SetConnectorId(connectorID);

			connector.SetHostPath(-1);
			IBuilderStringRef stringRef = GetStringRef("", "PNIO", "PNIO");
			connector.SetInterfaceName(stringRef);
			return connector;
		}

		/// <summary> generate parent connector of Profinet device </summary>
		internal IBuilderConnector CreateDeviceParentConnector(int connectorID, int hostPath, string interfaceName,
			IBuilderAdapter adapter)
		{
			// create connector
			IBuilderConnector connector = Device.AddConnector(
				(int)ConnectorClass.PROFINETModule,
				interfaceName,
				adapter);
			// Unlike the child connectors, the parent connector uses the caller's adapter and host
			// path, so the caller decides what can be plugged below it.
			connector.SetConnectorId(connectorID);
			connector.SetConnectorRole(ConnectorRole.CRParent);
			connector.SetHostPath(hostPath);
			IBuilderStringRef stringRef = GetStringRef("", "PNIO-Module", "PNIO Module");
			connector.SetInterfaceName(stringRef);
			return connector;
		}

		/// <summary> create connector for identification of module for GSD-ECAD translation </summary>
		internal IBuilderConnector CreateModuleChildConnector(IBuilderModuleDevice2 moduleDevice, int connectorID, string moduleInterface)
		{
			// add slot adapter for children
			IBuilderSlotAdapter varAdapter
				= moduleDevice.CreateSlotAdapter(1, false);
			// and connector itself
			IBuilderConnector connector = moduleDevice.AddConnector(
				(int)ConnectorClass.PROFINETModule,
				moduleInterface,
				varAdapter);
			// Same shape as the submodule child connector but with the PROFINETModule class and
			// the "PNIO-Module" interface name; the connector ID comes from the caller.
			connector.SetConnectorId(connectorID);
			connector.SetConnectorRole(ConnectorRole.CRChild);

			IBuilderStringRef stringRef = GetStringRef("", "PNIO-Module", "PNIO Module");
			connector.SetInterfaceName(stringRef);
			connector.SetHostPath(-1);
			return connector;
		}

		/// <summary> create child connector of a submodule </summary>
		internal IBuilderConnector CreateSubmoduleChildConnector(IBuilderModuleDevice2 moduleDevice, int connectorID, string moduleInterface)
		{
			// add slot adapter for children
			IBuilderSlotAdapter varAdapter
				= moduleDevice.CreateSlotAdapter(1, false);
			// and connector itself
			IBuilderConnector connector = moduleDevice.AddConnector(
				(int)ConnectorClass.PROFINETSubmodule,
				moduleInterface,
				varAdapter);
			connector.SetConnectorId(connectorID);
			connector.SetConnectorRole(ConnectorRole.CRChild);

			IBuilderStringRef stringRef = GetStringRef("", "PNIO-SubModule", "PNIO SubModule");
			connector.SetInterfaceName(stringRef);
			connector.SetHostPath(-1);
			return connector;
		}

		/// <summary> create IO-Link parent connector of a submodule </summary>
		private IBuilderConnector CreateSubmoduleIOLinkConnector(IBuilderModuleDevice2 moduleDevice, int connectorID, int hostPath)
		{
			// The IO-Link parent connector accepts at most one child through a variable adapter;
			// CreateGlobalSubmodules passes the IO-Link profile constant as connector ID and host
			// path 1.
			IBuilderVarAdapter varAdapter = moduleDevice.CreateVarAdapter();
			varAdapter.SetMax(1);
			IBuilderConnector i_BuilderConnector = moduleDevice.AddConnector(
				(int)ConnectorClass.IOLink,
				"Common.IoLink",
				varAdapter);
			i_BuilderConnector.SetConnectorId(connectorID);
			i_BuilderConnector.SetConnectorRole(ConnectorRole.CRParent);
			i_BuilderConnector.SetHostPath(hostPath);
			IBuilderStringRef stringRef = GetStringRef("", "IO-Link", "IO-Link");
			i_BuilderConnector.SetInterfaceName(stringRef);
			return i_BuilderConnector;
		}
		#endregion device connector

		#region submodules

		/// <summary>
		/// Creates the slot list submodules.
		/// </summary>
		/// <param name="connector">Connectors.</param>
		/// <param name="submoduleNr">Submodule nr.</param>
		/// <param name="virtualSubmodule">The submodule configuration items be created.</param>
		private void CreateSubmodule(IBuilderConnector connector, int submoduleNr, GsdSubmodule virtualSubmodule
				, IBuilderParameterSection section, bool internalSubmodule)
		{
			// internalSubmodule picks TVirtualSubmodule for DAP and module submodules and
			// TSubmoduleItem for global ones; the same choice is made again for the parameter type
			// further down, so value and parameter type always match.
			IBuilderValueType submoduleValueType = null;
			if (internalSubmodule)
			{
				submoduleValueType = this.ValueFactory.CreateSubmoduleValue(Types.TVirtualSubmodule, virtualSubmodule);
			}
			else
			{
				submoduleValueType = this.ValueFactory.CreateSubmoduleValue(Types.TSubmoduleItem, virtualSubmodule);
			}
			IBuilderStringRef stringRefType = null;
			// The display name depends on which item kind is set: a regular submodule's ModuleInfo
			// name or a fixed "VirtualSubmodule" text, a port's name, or an interface's text. A
			// port item of neither port class leaves the name null.
			if (virtualSubmodule.submoduleItem != null)
			{
				if (virtualSubmodule.submoduleItem.ModuleInfo != null)
				{
					stringRefType = TextFactory.CreateStringRef(virtualSubmodule.submoduleItem.ModuleInfo.Name);
				}
				else
				{
					stringRefType = this.GetStringRef("", "VirtualSubmodule", "VirtualSubmodule");
				}
			}
			else if (virtualSubmodule.portSubmoduleItem != null)
			{
				if (virtualSubmodule.portSubmoduleItem is BuiltInPortSubmoduleItemT)
				{
					stringRefType = TextFactory.CreateStringRef(virtualSubmodule.portSubmoduleItem as BuiltInPortSubmoduleItemT);
				}
				else if (virtualSubmodule.portSubmoduleItem is PortSubmoduleItemT)
				{
					PortSubmoduleItemT portSubmodule = virtualSubmodule.portSubmoduleItem as PortSubmoduleItemT;
					stringRefType = this._textFactory.CreateStringRef(portSubmodule.ModuleInfo.Name);
				}
				IBuilderStringRef stringRefAdd = this.GetStringRef("", "PortSubmoduleInfo", "PortSubmoduleInfo");
				IBuilderValueType valueTypePort = this.ValueFactory.CreatePortSubmoduleValue(virtualSubmodule.portSubmoduleItem);
				// Extra info parameters sit at fixed offsets from the submodule's config ID: +49
				// interface info, +50 port info, +51 RT class 3 properties, +52 timing, +53 RT
				// class 3 timing. For a config ID of 1000, the port info parameter would get 1050.
				int iStaticParamID = ParamIDFactory.CreateSubmoduleConfigID(submoduleNr) + 50;
				IBuilderParameter portParameter = section.AddParameter(iStaticParamID, Types.TPortSubmodule, stringRefAdd, valueTypePort);
				portParameter.SetAttributeOfflineAccess(AccessRight.Read);
			}
			else if (virtualSubmodule.interfaceSubmoduleItem != null)
			{
				stringRefType = TextFactory.CreateStringRef(virtualSubmodule.interfaceSubmoduleItem);
				DeviceAccessPointItemT dapItemT = virtualSubmodule.dapItem;

				IBuilderStringRef stringRefAdd = this.GetStringRef("", "InterfaceSubmoduleInfo", "InterfaceSubmoduleInfo");
				IBuilderValueType valueTypeInterface = this.ValueFactory.CreateInterfaceSubmoduleValue(virtualSubmodule.dapItem, virtualSubmodule.interfaceSubmoduleItem);
				int iStaticParamID = ParamIDFactory.CreateSubmoduleConfigID(submoduleNr) + 49;
				IBuilderParameter interfaceParameter = section.AddParameter(iStaticParamID, Types.TInterfaceSubmodule, stringRefAdd, valueTypeInterface);
				interfaceParameter.SetAttributeOfflineAccess(AccessRight.Read);

				if (virtualSubmodule.interfaceSubmoduleItem.RT_Class3Properties != null)
				{
					IBuilderStringRef stringRef = this.GetStringRef("", Types.RT_Class3Properties, Types.RT_Class3Properties);
					IBuilderValueType valueType = this.ValueFactory.CreateRTClass3Value(virtualSubmodule.interfaceSubmoduleItem.RT_Class3Properties);
					int paramID = ParamIDFactory.CreateSubmoduleConfigID(submoduleNr) + 51; // 49,50  ... wird von Import verwendet
					IBuilderParameter parameter = section.AddParameter(paramID, Types.RT_Class3Properties, stringRef, valueType);
					parameter.SetAttributeOfflineAccess(AccessRight.Read);
					parameter.SetAttributeDownload(true);
				}

				// Timing properties are derived from the DAP through a CommunicationModel, so
				// interface submodules carry the DAP's timing; the RT class 3 timing parameter is
				// added only when that model lists RT_Class_3 as supported.
				CommunicationModel commModel = new CommunicationModel();
				commModel.Init(dapItemT);

				TimingProperties props = commModel.Timings;
				// The timing type is created on demand and its generated name returned, so the
				// parameter below refers to that name rather than to a fixed type.
				string typeName = this.TypeFactory.CreateTimingPropertiesType(props);
				IBuilderValueType type = this.ValueFactory.CreateTimingPropertiesValue(props);
				iStaticParamID = ParamIDFactory.CreateSubmoduleConfigID(submoduleNr) + 52; // 49,50  ... wird von Import verwendet
				IBuilderStringRef stringRefTiming = this.GetStringRef("", "TimingProperties", "TimingProperties");
				IBuilderParameter timingParameter = section.AddParameter(iStaticParamID, typeName, stringRefTiming, type);
				timingParameter.SetAttributeOfflineAccess(AccessRight.Read);
				timingParameter.SetAttributeDownload(false);

				if (commModel.SupportedRTClasses.Contains(RT_Class.RT_Class_3))
				{
					RT_Class3TimingProperties props3 = commModel.TimingsIRT;
					string typeName3 = this.TypeFactory.CreateTimingPropertiesType(props3);
					IBuilderValueType type3 = this.ValueFactory.CreateTimingPropertiesValue(props3);
					iStaticParamID = ParamIDFactory.CreateSubmoduleConfigID(submoduleNr) + 53; // 49,50  ... wird von Import verwendet
					IBuilderStringRef stringRefTimingRC3 = this.GetStringRef("", "TimingPropertiesRTClass3", "TimingPropertiesRTClass3");
					IBuilderParameter parameter3 = section.AddParameter(iStaticParamID, typeName3, stringRefTimingRC3, type3);
					parameter3.SetAttributeOfflineAccess(AccessRight.Read);
					parameter3.SetAttributeDownload(false);
				}
			}

			// The submodule parameter itself uses the unshifted config ID, which keeps config+49
			// to +53 free for the info parameters added above.
			int paramIDSubmod = ParamIDFactory.CreateSubmoduleConfigID(submoduleNr);
			string strTypeSubmod = internalSubmodule ? Types.TVirtualSubmodule : Types.TSubmoduleItem;

			IBuilderParameter submoduleParameter = section.AddParameter(paramIDSubmod, strTypeSubmod, stringRefType, submoduleValueType);

			// add diag id for submodule
			int paramIDSubmodDiag = ParamIDFactory.CreateSubmoduleDiagID(submoduleNr);
			IBuilderValueType subModInfoValue;
			subModInfoValue = this._builder.CreateValueType(StdTypes.UInt);
			subModInfoValue.SetDefaultValue("16#7FFF");
			IBuilderParameter3 paramSubModState = section.AddParameter(paramIDSubmodDiag, StdTypes.UInt, GetStringRef("", "SubmoduleState", "SubmoduleState"), subModInfoValue) as IBuilderParameter3;
			paramSubModState.SetAttributeDownload(true);
			paramSubModState.SetAttributeOfflineAccess(AccessRight.Read);
			paramSubModState.SetAttributeOnlineAccess(AccessRight.Readwrite);
			IBuilderParameter3 paramSubModIndicator = section.AddParameter(paramIDSubmodDiag + 1, StdTypes.UInt, GetStringRef("", "DiagIndicator", "DiagIndicator"), this._builder.CreateValueType(StdTypes.UInt)) as IBuilderParameter3;
			paramSubModIndicator.SetAttributeDownload(true);
			paramSubModIndicator.SetAttributeOfflineAccess(AccessRight.Read);
			paramSubModIndicator.SetAttributeOnlineAccess(AccessRight.Readwrite);
		} // CreateSubmodule()

		/// <summary>
		/// Creates the device access point configuration .
		/// </summary>
		/// <param name="connector">Connectors.</param>
		/// <param name="dapItem">The device access point item.</param>
		/// <param name="gsd">GSDML ISO 15745 Profile</param>
		internal void CreateDAPData(IBuilderConnector connector, DeviceAccessPointItemT dapItem, ISO15745Profile gsd)
		{
			// GetDAPConfig supplies the DAP's built-in submodules in the order that fixes their
			// running numbers; the module parameter below records the length of this list as its
			// submodule count.
			List<GsdSubmodule> configSubmodules = RecordDataFactory.GetDAPConfig(gsd, dapItem, false);
			this.CreateSubmodules(connector, configSubmodules, true);

			// Create Module Parameters
			UInt32 identNr = Primitives.ReadIdentNr(dapItem.ModuleIdentNumber);
			// A DAP fixed in several slots uses the first one listed; with no FixedInSlots the
			// module parameter gets slot 0.
			UInt16[] fixedInSlots = Primitives.ReadValueList(dapItem.FixedInSlots);
			UInt16 slotNr = 0;
			if (fixedInSlots.Length > 0)
			{
				slotNr = fixedInSlots[0];
			}
			IBuilderValueType moduleDataValue = this.ValueFactory.CreateModuleValue(Types.TModuleParameter, identNr, slotNr, configSubmodules.Count);
			IBuilderStringRef moduleParameterString = GetStringRef("", "ModuleParameters", "Module parameters");
			connector.AddParameter(Parameters.ModuleParameters.Id, Types.TModuleParameter, moduleParameterString, moduleDataValue);

			// The DAP connector gets module state, physical slots and physical subslots;
			// CreateModuleData adds module state and subslots to a module connector but no slot
			// list.
			this.CreateModuleStateParameter(connector);

			this.CreatePhysicalSlotParameter(connector, gsd, dapItem);
			this.CreatePhysicalSubslotParameter(connector, dapItem.PhysicalSubslots);

			// Create PROFINET-Config-device parameters
			IBuilderStringRef dapInfoName = this.GetStringRef("", "DAPInfo", "DAPInfo");
			IBuilderValueType dapInfoValue = this.ValueFactory.CreateDapValue(dapItem);
			// DAP info uses fixed parameter ID 1024 and system redundancy info, added only when
			// the DAP declares it, uses 1536; both are read-only offline.
			IBuilderParameter dapInfoParameter = connector.AddParameter(1024, Types.TDeviceAccessPointInfo, dapInfoName, dapInfoValue);
			dapInfoParameter.SetAttributeOfflineAccess(AccessRight.Read);

			if (dapItem.SystemRedundancy != null)
			{
				IBuilderStringRef srName = this.GetStringRef("", "SystemRedundancyInfo", "SystemRedundancyInfo");
				IBuilderValueType srValue = this.ValueFactory.CreateSRValue(dapItem.SystemRedundancy);
				IBuilderParameter dapSRInfoParameter = connector.AddParameter(1536, Types.TSystemRedundancyInfo, srName, srValue);
				dapSRInfoParameter.SetAttributeOfflineAccess(AccessRight.Read);
			}


		} // CreateDAPData()

		/// <summary>
		/// Creates the slot list submodules.
		/// </summary>
		/// <param name="connector">Connectors.</param>
		/// <param name="gsdSubmodules">The submodule configuration items be created.</param>
		private void CreateSubmodules(IBuilderConnector connector, List<GsdSubmodule> gsdSubmodules, bool internalSubmodule)
		{
			// Every call adds the config version parameter to the connector before any submodule,
			// so each connector passed here carries exactly one per call.
			this.CreateConfigVersion(connector);
			// The running number grows for every entry whatever its kind and feeds every
			// ParamIDFactory call; a list [submodule, interface, port, port] gets numbers 1 to 4
			// and sections VirtualSubmodule1, InterfaceSubmodule1, PortSubmodule1 and
			// PortSubmodule2.
			int submoduleNr = 1; //start with 1 for customer extension
			int numberPortSubmodule = 1;
			int numberInterfaceSubmodule = 1;

			foreach (GsdSubmodule virtualSubmodule in gsdSubmodules)
			{
				SubmoduleItemBaseT submoduleItem = virtualSubmodule.submoduleItem;

				// Only regular submodules get IO mapping and F-parameters; interface and port
				// entries get just their config parameters and record data.
				if (virtualSubmodule.submoduleItem != null)
				{
					string tmpStringRef = "VirtualSubmodule" + submoduleNr.ToString();
					IBuilderParameterSection section = connector.AddParameterSection(GetStringRef("", tmpStringRef, tmpStringRef));
					this.CreateSubmodule(connector, submoduleNr, virtualSubmodule, section, internalSubmodule);

					if (StructuredIO)
					{
						this.CreateSubModuleIOMapping2(connector, submoduleNr, submoduleItem);
					}
					else
					{
						this.CreateSubModuleIOMapping(connector, submoduleNr, submoduleItem);
					}
					this.CreateRecordData(connector, submoduleNr, virtualSubmodule.recordData, section);
					// The F-parameter is added only when the submodule data carries F record data.
					if (virtualSubmodule.fRecordData != null)
					{
						this.CreateFParameter(connector, submoduleNr, virtualSubmodule.fRecordData, section);
					}
				}
				else
				{
					string sectionName = string.Empty;
					IBuilderParameterSection section = null;

					if (virtualSubmodule.interfaceSubmoduleItem != null)
					{
						string strName = "InterfaceSubmodule";
						sectionName = (strName + "" + numberInterfaceSubmodule++);
					}
					else if (virtualSubmodule.portSubmoduleItem != null)
					{
						string strName = "PortSubmodule";
						sectionName = (strName + "" + numberPortSubmodule++);
					}
					section = connector.AddParameterSection(GetStringRef("", sectionName, sectionName));

					this.CreateSubmodule(connector, submoduleNr, virtualSubmodule, section, internalSubmodule);
					// due to duplicate GSD.ID !!!
					this.CreateRecordData(connector, submoduleNr, virtualSubmodule.recordData, section);
				}
				submoduleNr++;
			} // submodules
		} // CreateSubmodules()




		/// <summary>
		/// Creates the f parameter.
		/// </summary>
		/// <param name="connector">The connector.</param>
		/// <param name="submoduleNr">The submodule nr.</param>
		/// <param name="fRecordData">The f record data.</param>
		/// <param name="section">The section.</param>
		/// <returns>F Parameter</returns>
		private IBuilderParameter CreateFParameter(IBuilderConnector connector, int submoduleNr, GsdFRecordData fRecordData, IBuilderParameterSection section)
		{
			// The F-parameter record type is registered on the builder before the value is made,
			// so the type exists when AddParameter refers to it. The ID is derived from the
			// submodule number alone, giving one F-parameter per submodule; it is downloaded,
			// read-only offline and online, on the process data channel.
			Types.AddF_ParameterRecordDataType(Builder);
			IBuilderValueType fParameterValue = this._valueFactory.CreateFParameter(fRecordData);
			int paramId = ParamIDFactory.CreateFParamRecordDataID(submoduleNr);
			IBuilderStringRef name = this.GetStringRef("", "F_ParameterRecordData", "F_ParameterRecordData");



			IBuilderParameter fParameter = section.AddParameter(
				paramId,
				Types.TF_ParameterRecordData,
				name,
				fParameterValue);
			fParameter.SetAttributeDownload(true);
			fParameter.SetAttributeOfflineAccess(AccessRight.Read);
			fParameter.SetAttributeOnlineAccess(AccessRight.Read);
			fParameter.SetAttributeChannel(ChannelType.ProcessData);
			return fParameter;
		}


        private void CreateConfigVersion(IBuilderConnector connector)
        {
            // added config version
            //16#03050900->V3.05.9
            string configVersion = "16#03050900";
            // The version is a UDINT under fixed parameter ID 1879052288; it is not downloaded and
            // is read-only both offline and online.
            IBuilderValueType configVersionValue
                = this._builder.CreateValueType("std:UDINT");
            configVersionValue.SetDefaultValue(configVersion);

            int staticParamID = 1879052288;
            IBuilderStringRef configVersionStringRef
                = this._textFactory.GetStringRef("ConfigVersion", "ConfigVersion");

            IBuilderParameter configVersionParameter =
                connector.AddParameter(
                staticParamID,
                "std:UDINT",
                configVersionStringRef,
                configVersionValue);

            configVersionParameter.SetAttributeDownload(false);
            configVersionParameter.SetAttributeOfflineAccess(AccessRight.Read);
            configVersionParameter.SetAttributeOnlineAccess(AccessRight.Read);
            configVersionParameter.SetAttributeChannel(ChannelType.ProcessData);
        }



        /// <summary>
        /// Create io mapping for submodule.
        /// </summary>
        /// <param name="connector">Connector.</param>
        /// <param name="submoduleNr">Submodule nr.</param>
        /// <param name="submodule">Submodule data.</param>
        private void CreateSubModuleIOMapping(IBuilderConnector connector, int submoduleNr, SubmoduleItemBaseT submodule)
		{
			// Flat mapping: one parameter per data item, numbered from 0 within each direction, so
			// three input items get CreateInputID(n, 0) to CreateInputID(n, 2); inputs and outputs
			// count separately and each parameter is tagged with its channel.
			SubmoduleItemBaseTIOData iodata = submodule.IOData;

            if (iodata.Input != null)
			{
				if (iodata.Input.DataItem != null)
				{
					int inputNr = 0;
					foreach (IODataTDataItem dataItem in iodata.Input.DataItem)
					{
						int paramID = ParamIDFactory.CreateInputID(submoduleNr, inputNr++);
						IBuilderParameter parameter = this.CreateIOParameter(connector, paramID, dataItem);
						parameter.SetAttributeChannel(ChannelType.Input);
					} // foreach dataitems
				} // if input dataitems
			} // if iodata.input

			if (iodata.Output != null)
			{
				if (iodata.Output.DataItem != null)
				{
					int outputNr = 0;
					foreach (IODataTDataItem dataItem in iodata.Output.DataItem)
					{
						int paramID = ParamIDFactory.CreateOutputID(submoduleNr, outputNr++);
						IBuilderParameter parameter = this.CreateIOParameter(connector, paramID, dataItem);
						parameter.SetAttributeChannel(ChannelType.Output);
					} // foreach dataitems
				} // if output dataitems
			} // if iodata.output
		} // CreateSubModuleIOMapping()


        /// <summary>
        /// Create io mapping for submodule structured.
        /// </summary>
        /// <param name="connector">Connector.</param>
        /// <param name="submoduleNr">Submodule nr.</param>
        /// <param name="submodule">Submodule data.</param>
        private void CreateSubModuleIOMapping2(IBuilderConnector connector, int submoduleNr, SubmoduleItemBaseT submodule)
		{
			// Structured mapping: each direction becomes a single parameter at index 0 whose type
			// is a struct built from all its data items.
			SubmoduleItemBaseTIOData iodata = submodule.IOData;

			if (iodata.Input != null)
			{
				if (iodata.Input.DataItem != null)
				{
					string tyepInputs = this.TypeFactory.CreateIOStructType(iodata.Input.DataItem);

					int inputNr = 0;
					int paramID = ParamIDFactory.CreateInputID(submoduleNr, inputNr++);

					IBuilderStringRef nameInputs = null;
					// Several items share the name "Inputs"; a single item keeps its own name and,
					// below, gets a unit when its PROFINET data type has one.
					if (iodata.Input.DataItem.Length > 1)
					{
						nameInputs = this._textFactory.GetStringRef("Inputs", "Inputs");
					}
					else
					{
						nameInputs = this._textFactory.CreateStringRef(iodata.Input.DataItem[0]);
					}
					IBuilderParameter parameter = connector.AddParameter(paramID, tyepInputs, nameInputs, null);
					parameter.SetAttributeChannel(ChannelType.Input);


					IODataTDataItem[] dataItem = iodata.Input.DataItem;
					if (dataItem.Length == 1)
					{
						PNDataType type = PNDataTypeConverter.GetDataType(dataItem[0].DataType);
						string unit = PNDataTypeConverter.GetIOTypeUnit(type);
						if (!string.IsNullOrEmpty(unit))
						{
							IBuilderStringRef unitStringRef = this._textFactory.GetStringRef(unit, unit);
							((IBuilderSetUnit)parameter).SetUnit(unitStringRef);
                        }
                    }
				} // if input dataitems
			} // if iodata.input

			if (iodata.Output != null)
			{
				if (iodata.Output.DataItem != null)
				{
					string tyepOutputs = this.TypeFactory.CreateIOStructType(iodata.Output.DataItem);
					int outputNr = 0;
					int paramID = ParamIDFactory.CreateOutputID(submoduleNr, outputNr++);
					IBuilderStringRef nameOutputs = null;
					// Outputs follow the same rule: "Outputs" for several items, the item's own
					// name and unit for one.
					if (iodata.Output.DataItem.Length > 1)
					{
						nameOutputs = this._textFactory.GetStringRef("Outputs", "Outputs");
					}
					else
					{
						nameOutputs = this._textFactory.CreateStringRef(iodata.Output.DataItem[0]);
					}
					IBuilderParameter parameter = connector.AddParameter(paramID, tyepOutputs, nameOutputs, null);
					parameter.SetAttributeChannel(ChannelType.Output);

					IODataTDataItem[] dataItem = iodata.Output.DataItem;
					if (dataItem.Length == 1)
					{
						PNDataType type = PNDataTypeConverter.GetDataType(dataItem[0].DataType);
						string unit = PNDataTypeConverter.GetIOTypeUnit(type);
						if (!string.IsNullOrEmpty(unit))
						{
							IBuilderStringRef unitStringRef = this._textFactory.GetStringRef(unit, unit);
							((IBuilderSetUnit)parameter).SetUnit(unitStringRef);
						}
					}

				} // if output dataitems
			} // if iodata.output
        } // CreateSubModuleIOMapping2()



        /// <summary>
        /// Create io mapping.
        /// </summary>
        /// <param name="connector">Connector.</param>
        /// <param name="paramID">Parameter id.</param>
        /// <param name="dataItem">Data item.</param>
        /// <returns>Created parameter representing the mapping</returns>
        private IBuilderParameter CreateIOParameter(IBuilderConnector connector, int paramID, IODataTDataItem dataItem)

		{
			// The parameter carries only the IO data type and no value type; 4- and 5-byte F
			// message trailer items additionally get the custom types TChannel4ByteSafe or
			// TChannel5ByteSafe.
			string type = this.TypeFactory.GetIODataType(dataItem);
			IBuilderStringRef name = this.TextFactory.CreateStringRef(dataItem);
			IBuilderParameter parameter = connector.AddParameter(paramID, type, name, null);
			if (dataItem.DataType == DataItemTypeEnumT.F_MessageTrailer4Byte)
			{
				((IBuilderAddCustomType)parameter).AddCustomType("TChannel4ByteSafe");
			}
			if (dataItem.DataType == DataItemTypeEnumT.F_MessageTrailer5Byte)
			{
				((IBuilderAddCustomType)parameter).AddCustomType("TChannel5ByteSafe");
			}
			return parameter;
		}

		/// <summary>
		/// Creates the slot list submodules wth modules.
		/// </summary>
		/// <param name="connector">Connectors.</param>
		/// <param name="moduleItem">The module item configurations be created.</param>
		/// <param name="gsd">The GSD.</param>
		internal void CreateModuleData(IBuilderConnector connector, ModuleItemT moduleItem, ISO15745Profile gsd
			)
		{
			// Module submodules are created with internalSubmodule true, so like the DAP's they
			// are typed TVirtualSubmodule.
			List<GsdSubmodule> configSubmodules = RecordDataFactory.GetModuleConfig(gsd, moduleItem);
			this.CreateSubmodules(connector, configSubmodules, true);

			// Create Module Parameters
			UInt32 identNr = Primitives.ReadIdentNr(moduleItem.ModuleIdentNumber);
			// This overload of CreateModuleValue takes no slot number, unlike the one used by
			// CreateDAPData.
			IBuilderValueType moduleDataValue = this.ValueFactory.CreateModuleValue(identNr, configSubmodules.Count);
			IBuilderStringRef moduleParameterString = GetStringRef("", "ModuleParameters", "Module parameters");
			connector.AddParameter(Parameters.ModuleParameters.Id, Types.TModuleParameter, moduleParameterString, moduleDataValue);

			this.CreateModuleStateParameter(connector);

			this.CreatePhysicalSubslotParameter(connector, moduleItem.PhysicalSubslots);
		} // CreateModuleData()

		/// <summary>
		/// Creates the module state parameter.
		/// </summary>
		/// <param name="connector">The connector.</param>
		private void CreateModuleStateParameter(IBuilderConnector connector)
		{
			// Module state defaults to 16#FFFF and, like the submodule state, is downloaded,
			// read-only offline and writable online.
			IBuilderValueType moduleStateValue
				= this._builder.CreateValueType(StdTypes.UInt);

			moduleStateValue.SetDefaultValue("16#FFFF");

			IBuilderParameter3 paramModState =
				connector.AddParameter(
				(int)ConfigParamID.moduleStateID,
				StdTypes.UInt,
				GetStringRef("", "ModuleState", "ModuleState"),
				moduleStateValue) as IBuilderParameter3;

			paramModState.SetAttributeDownload(true);
			paramModState.SetAttributeOfflineAccess(AccessRight.Read);
			paramModState.SetAttributeOnlineAccess(AccessRight.Readwrite);
		}

		/// <summary> Create physical subslot parameter with Array of PhysicalSubslots </summary>
		internal void CreatePhysicalSubslotParameter(IBuilderConnector connector, string subslotList)
		{
			// The selector raises each parsed subslot number by one before sorting, so values 0
			// and 1 would become 1 and 2. An empty list adds no parameter.
			ValueList<UInt16> numberSubslots = ValueList<UInt16>.Create(subslotList, TypeCode.UInt16);
			List<ushort> iecSubslots = new List<ushort>(numberSubslots.GetValues(input => ++input));
			iecSubslots.Sort();

			if (iecSubslots.Count > 0)
			{
				// The array type is sized to the count, so three subslots give an array of three
				// UINTs, and the default is the sorted list in IEC array notation; the parameter
				// is not downloaded and has no offline access.
				string typeName = StdTypes.BuildArrayType(BaseTypes.UInt, iecSubslots.Count);

				IBuilderValueType subslotsValue = Builder.CreateValueType(typeName);
				subslotsValue.SetDefaultValue(FormatUtil.CreateIECArray(iecSubslots.ToArray()));

				IBuilderParameter subslotsParameter
					= connector.AddParameter(
					(int)ConfigParamID.subslotsID,
					typeName,
					GetStringRef("", "Subslots", "Subslots"),
					subslotsValue);

				subslotsParameter.SetAttributeDownload(false);
				subslotsParameter.SetAttributeOfflineAccess(AccessRight.None);
			}

		}

		/// <summary>
		/// Create physical slot parameter with Array of PhysicalSlots
		/// </summary>
		/// <param name="connector"></param>
		/// <param name="gsd"></param>
		internal void CreatePhysicalSlotParameter(IBuilderConnector connector, ISO15745Profile gsd, DeviceAccessPointItemT dapItem)
		{
			// Slots come from SlotManager for this DAP and are used as returned, without the
			// add-one step or sorting done for subslots.
			List<UInt16> slotList = new SlotManager(dapItem, gsd).PhysicalSlots;

			if (slotList.Count > 0)
			{
				string typeName = StdTypes.BuildArrayType(BaseTypes.UInt, slotList.Count);

				IBuilderValueType slotsValue = Builder.CreateValueType(typeName);
				slotsValue.SetDefaultValue(FormatUtil.CreateIECArray(slotList.ToArray()));

				IBuilderParameter slotsParameter
					= connector.AddParameter(
					(int)ConfigParamID.slotsID,
					typeName,
					GetStringRef("", "Slots", "Slots"),
					slotsValue);

				slotsParameter.SetAttributeDownload(false);
				slotsParameter.SetAttributeOfflineAccess(AccessRight.None);
			}

		}

		/// <summary>
		/// Creates the record data.
		/// </summary>
		/// <param name="connector">The connector.</param>
		/// <param name="submoduleNr">The submodule nr.</param>
		/// <param name="recordDatas">The record datas.</param>
		/// <param name="section">The section.</param>
		private void CreateRecordData(IBuilderConnector connector, int submoduleNr, List<RecordData> recordDatas, IBuilderParameterSection section)
		{
			// Record data IDs run from 0 per submodule in list order. The type name is
			// TParameterRecordData followed by the length, so length 4 gives
			// TParameterRecordData4, and CreateRecordDataType is called for that length before the
			// parameter refers to it.
			int recordDataNr = 0;
			foreach (GsdRecordData recordData in recordDatas)
			{
				string type = Types.TParameterRecordData + recordData.length;
				this.TypeFactory.CreateRecordDataType(recordData.length);
				IBuilderStringRef name = this.TextFactory.CreateStringRef(recordData.Name);
				IBuilderValueType value = this.ValueFactory.CreateRecordDataValue(recordData);
				int paramID = ParamIDFactory.CreateRecordDataID(submoduleNr, recordDataNr++);
				section.AddParameter(paramID, type, name, value);
			} // foreach-recorddata
		} // CreateRecordData()
        #endregion submodules

        /// <summary>
        /// Create the fixed global submodul adapter and the global prifinet submodules
        /// </summary>
        /// <param name="dapItem"></param>
        /// <param name="gsd"></param>
        internal void CreateGlobalSubmodules(
			DeviceAccessPointItemT dapItem, ISO15745Profile gsd
			)
		{
			// Each entry of the GSD's global submodule list becomes its own module device with one
			// child connector and one submodule. Regular submodules may be skipped by schema
			// version; port submodules are not filtered.
			if (gsd.ProfileBody.ApplicationProcess.SubmoduleList != null)
			{
				foreach (var submodule in gsd.ProfileBody.ApplicationProcess.SubmoduleList)
				{
					SubmoduleItemT sm
					= submodule as SubmoduleItemT;

					if (sm != null)
					{

                        if (_devdescConverter != null)
                        {
                            ///filter by schema version
                            if (!_devdescConverter.CheckSchemaVersion(sm))
                            {
                                continue;
                            }
                        }
						IBuilderDeviceInfo deviceInfo
							= CreateSubmoduleInfo(
						Builder, dapItem, sm);
						AddSubCategory(Builder, deviceInfo, gsd, sm.ModuleInfo);


						string globalID = sm.ID;

						// When a module item has the same ID, the prefix keeps the module device's
						// global ID distinct from the module's.
						ModuleItemT linkedModule = gsd.GetModuleItem(sm.ID);
						if (linkedModule != null)
						{
							globalID = DUPLICATE_SUBMODULEID_PREFIX + sm.ID;
						}

						IBuilderModuleDevice2 moduleDevice
							= ((IBuilder2)Builder).AddModuleDevice2(globalID, deviceInfo);
						// Each global submodule device references the GSD file itself as its
						// native description.
						IBuilderFileRef fileref = Builder.AddFileRef("", "local"
							, GsdmlDeviceDescriptionConverter.NATIVE_DESCRIPTION, FileName);
						deviceInfo.AddFileRef(GsdmlDeviceDescriptionConverter.NATIVE_DESCRIPTION, fileref);

						string interfaceName
							= SubmoduleConnectorManager
							.CreateInterfaceName(gsd, dapItem, sm.ID);
						// All global submodule devices use connector ID 1 for their child
						// connector.
						IBuilderConnector connector
							= CreateSubmoduleChildConnector(moduleDevice, 1, interfaceName);

						GsdSubmodule submod = RecordDataFactory.GetSubmodule(gsd, sm, 0);
						List<GsdSubmodule> submods = new List<GsdSubmodule>();
						submods.Add(submod);

						// internalSubmodule false types the parameter as TSubmoduleItem, unlike
						// DAP and module submodules.
						CreateSubmodules(connector, submods, false);
						// Submodules in the IO-Link profile API also get an IO-Link parent
						// connector so an IO-Link device can be placed below them.
						if(submod.api == IOLinkConstants.IOL_Profile)
						{
							CreateSubmoduleIOLinkConnector(moduleDevice, (int)IOLinkConstants.IOL_Profile, 1);
						}

						// The logical device link is added last, after connectors and parameters
						// exist; it does nothing unless logical devices are enabled in the
						// options.
						CreateLogicalSubmoduleDevice(dapItem, moduleDevice, submod);
					}

					PortSubmoduleItemT psm
						= submodule as PortSubmoduleItemT;

					if (psm != null)
					{
						IBuilderDeviceInfo deviceInfo
						      = CreatePortSubmoduleInfo(Builder, dapItem, psm);
						AddSubCategory(Builder, deviceInfo, gsd, psm.ModuleInfo);

                        string globalID = psm.ID; 
						ModuleItemT linkedModule = gsd.GetModuleItem(psm.ID);
						if (linkedModule != null)
						{
							globalID = DUPLICATE_SUBMODULEID_PREFIX + psm.ID;
						}

						IBuilderModuleDevice2 moduleDevice
							= ((IBuilder2)Builder).AddModuleDevice2(globalID, deviceInfo);
						IBuilderFileRef fileref
							= Builder.AddFileRef("", "local",
							GsdmlDeviceDescriptionConverter.NATIVE_DESCRIPTION, FileName);
						deviceInfo.AddFileRef(GsdmlDeviceDescriptionConverter.NATIVE_DESCRIPTION, fileref);

						string interfaceName
							= SubmoduleConnectorManager
							.CreateInterfaceName(gsd, dapItem, psm.ID);

						IBuilderConnector connector
							= CreateSubmoduleChildConnector(moduleDevice, 1, interfaceName);

						// Port submodules use the GetSubmodule overload that takes no profile.
						GsdSubmodule submod =
						 RecordDataFactory.GetSubmodule(psm, 0);
						List<GsdSubmodule> submods = new List<GsdSubmodule>();
						submods.Add(submod);

						CreateSubmodules(connector, submods, false);

						CreateLogicalSubmoduleDevice(dapItem, moduleDevice, submod);
                    }


				}
			}

		}



		/// <summary>
		///  register new logical device on submodul device
		/// </summary>
		/// <param name="dapItem"></param>
		/// <param name="moduleDevice"></param>
		/// <param name="submod"></param>
		private void CreateLogicalSubmoduleDevice(DeviceAccessPointItemT dapItem, IBuilderModuleDevice2 moduleDevice, GsdSubmodule submod)
		{
			// The converter returns the type, ID and version of a logical device for this
			// submodule; if it returns one and the module device supports it, the device gets a
			// logical device entry matching it and, where supported, the same identification as a
			// dependent device.
			if (!Options.OptionsHelper.CreateaLogicalDevices)
			{
				return;
			}
			var type = _devdescConverter.AddLogicalDevice(
				1
			  , dapItem
			  , null
			  , (int)ConnectorRole.CRChild
			  , submod);
			if (type != null)
			{
				IBuilderAddLogicalDevice addLogicalDeviceMod = moduleDevice as IBuilderAddLogicalDevice;
				if (addLogicalDeviceMod != null)
				{
					var logicalDeviceMod = addLogicalDeviceMod.AddLogicalDevice();
					// Submodules that support PROFIsafe set insert auto index 0 on the logical
					// device entry.
					if (submod.PROFIsafeSupported)
					{
						logicalDeviceMod.SetInsertAutoIndex(0);
					}
					logicalDeviceMod.AddMatchingLogicalDevice(type.type, type.id, type.version);

					var dependentDevice = moduleDevice as IBuilderDependentDevice;
					if (dependentDevice != null)
					{
						IBuilderDeviceIdentification id = Builder.CreateDeviceIdentification(type.type, type.id, type.version);
						dependentDevice.AddDependentDevice(id);
					}
				}
			}
		}

		///<summary>
		/// create logical device based on submodule
		///</summary>
		internal IBuilder4 CreateLogicalDevice(ISO15745Profile gsd, DeviceAccessPointItemT dapItem
			, ModuleItemT moduleItem, GsdSubmodule gsdSubmodule, int moduleConnectorID, int submoduleNr, out DeviceID logicalDeviceID)
		{
			SubmoduleItemBaseT submodule = gsdSubmodule.submoduleItem;

			// Runs only when at least one external converter factory exists and logical devices
			// are enabled in the options; otherwise logicalDeviceID is null and null is returned.
			// Reading ExternalConverterFactories here creates the factories on first use.
			if (ExternalConverterFactories.Any() && Options.OptionsHelper.CreateaLogicalDevices)
			{
				bool bSafe = gsdSubmodule.PROFIsafeSupported;

				string fileName = this.FileName;
				string orgLabel = null;

				string id = submodule.ID;
				{
					// The original label comes from the submodule's ModuleInfo name, or from the
					// module's when the submodule has none.
					if (submodule.ModuleInfo != null)
					{
						ModuleInfoT moduleInfo = submodule.ModuleInfo;
						orgLabel = gsd.GetExternalText(moduleInfo.Name.TextId);
					}

					else
					{
						ModuleInfoT moduleInfo = moduleItem.ModuleInfo;
						orgLabel = gsd.GetExternalText(moduleInfo.Name.TextId);
					}
				}
				// Schema version comes from the submodule first, then from the module. v26FParCRC
				// is true from 2.45 upwards: "2.45" and "3.0" give true, "2.44" gives false, and
				// an empty or unparsable version leaves it false.
				string schemaVersion = string.Empty;
				SubmoduleItemT subMod = gsdSubmodule.submoduleItem as SubmoduleItemT;
				if (subMod != null && !string.IsNullOrEmpty(subMod.RequiredSchemaVersion))
				{
					schemaVersion = subMod.RequiredSchemaVersion;
				}
				else if (moduleItem != null && !string.IsNullOrEmpty(moduleItem.RequiredSchemaVersion))
				{
					schemaVersion = moduleItem.RequiredSchemaVersion;
				}
				bool v26FParCRC = false; 
				ushort schemaMajor;
				ushort schemaMinor;
				if (FormatUtil.TryParseVersion(schemaVersion, out schemaMajor, out schemaMinor))
				{
					v26FParCRC = (schemaMajor > 2) || ((schemaMajor == 2) && (schemaMinor >= 45));
				}

				{
					string orderID = string.Empty;
					bool hasIParCRC = false;
                    bool hasWdTime2 = false;
					bool profisafeV26 = false;
					
					// Every factory is asked for a converter of the matching kind. File references
					// the converters return are merged by key, a later converter replacing an
					// earlier value for the same key. orderID and hasIParCRC keep the values from
					// the last converter that ran, while hasWdTime2 becomes true if any converter
					// reports it.
					Dictionary<string, string> sharedFileRefs = new Dictionary<string, string>();
					foreach (var converterFactory in ExternalConverterFactories)
					{
						Dictionary<string, string> customFileRefs = null;
						if (bSafe)
						{
							ISafeSubmoduleConverter converter = converterFactory.GetSafeSubmoduleConverter();
							if (converter != null)
							{
								// The safe converter is filled in a fixed order: F-parameter CRC
								// and values, version flags, IO layout, then IO structure CRC and
								// version, and GenerateDevice comes last so it sees all of them.
								converter.FParamRecordData.ParamDescCRC = gsdSubmodule.fRecordData.f_ParamDescCRC;
								F_ParameterRecordDataT fParamRecDataT = gsdSubmodule.fRecordData.fRecordDataItem;
								GSDDataFactory.InitFpar(converter.FParamRecordData, fParamRecDataT);
                                ISafeSubmoduleConverter2 converter2 = converter as ISafeSubmoduleConverter2;
                                if (converter2 != null)
                                {
                                    // profisafeV26 is set only by converters implementing
                                    // ISafeSubmoduleConverter2, and then only when both F_CRC_Seed
                                    // and F_Passivation are present in the F-parameter record.
                                    profisafeV26 = ((fParamRecDataT.F_CRC_Seed != null) && (fParamRecDataT.F_Passivation != null));
                                }
                                hasIParCRC = converter.FParamRecordData.iParCRCSpecified;
                                // The second watchdog time needs both a converter that supports it
                                // and F-parameter record data that lists F_WD_Time_2 among its
                                // supported parameters.
                                if (converter is ISafeSubmoduleConverter2
                                    && ((ISafeSubmoduleConverter2)converter).WdTime2Supported
                                    && converter.FParamRecordData is IFParameterRecordData2
                                    && ((IFParameterRecordData2)converter.FParamRecordData).SupportedParameters.Contains("F_WD_Time_2"))
                                {
                                    hasWdTime2 = true;
                                }
                                IOConfig.InitIO(_textFactory
									, gsdSubmodule
									, converter);
								SubmoduleItemBaseT subModItem = gsdSubmodule.submoduleItem as SubmoduleItemBaseT;
								converter.IoData.IoStructureDescCRC = subModItem.IOData.F_IO_StructureDescCRC;
								converter.IoData.IoStructureDescVersion = subModItem.IOData.F_IO_StructureDescVersion;

								if (converter is ISafeSubmoduleConverter3)
								{
									((ISafeSubmoduleConverter3)converter).CalcV26FParCRC = v26FParCRC;
								}
								orderID = converter.GenerateDevice(fileName, orgLabel, id, out customFileRefs);
								// Each converter that generated a device is kept on the device
								// description converter's SubmoduleConverters list.
								_devdescConverter.SubmoduleConverters.Add(converter);
							}
						}
						else
						{
							ISubmoduleConverter converter = converterFactory.GetSubmoduleConverter();
							if (converter != null)
							{
								IOConfig.InitIO(_textFactory, gsdSubmodule, converter);
								SubmoduleItemBaseT subModItem = gsdSubmodule.submoduleItem as SubmoduleItemBaseT;
								orderID = converter.GenerateDevice(fileName, orgLabel, id, out customFileRefs);
								_devdescConverter.SubmoduleConverters.Add(converter);
							}
						}
						if (customFileRefs != null)
						{
							foreach (var r in customFileRefs)
							{
								sharedFileRefs[r.Key] = r.Value;
							}
						}
                    }

					// smId joins vendor and device IDs as four hex digits with the submodule ID,
					// so vendor 42, device 257 and submodule "SM1" give "002A.0101.SM1".
					UInt16 vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
					UInt16 deviceID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);
					string smId = string.Format("{0:X4}.{1:X4}.{2}", vendorID, deviceID, gsdSubmodule.submoduleItem.ID);

					string iParFile = string.Empty;
					uint iParCRC = 0;
					// Looks for an iPar description for this submodule; on success iParFile is its
					// path and iParCRC the value read from its .crc file.
					bool hasIParSDD = TryGetIParSDD(vendorID, deviceID, gsdSubmodule.submoduleItem.ID, out iParFile, out iParCRC);

					string primaryL = string.Empty;
					if (submodule.ModuleInfo != null)
					{
						primaryL = IOConfig.GetPrimaryLang(gsd, submodule.ModuleInfo.Name.TextId);
					}
					else
					{
						primaryL = IOConfig.GetPrimaryLang(gsd, moduleItem.ModuleInfo.Name.TextId);
					}
					// The label becomes the logical device ID: with order "ABC" and the smId
					// above, a non-safe submodule gives "0000 PROFINET ABC - 002A.0101.SM1", and a
					// safe one with iPar CRC 0x1234 gives "0000 PROFISAFE PN Ipar 00001234 ABC -
					// 002A.0101.SM1".
					string prefix = bSafe ? "PROFISAFE PN" : "PROFINET";
					string dpl = hasIParSDD ? string.Format(" Ipar {0:X8}", iParCRC) : string.Empty;
					string label = string.Format("0000 {0}{1} {2} - {3}", prefix, dpl, orderID, smId);

					string type = "3.5.3.40";
					{
						DeviceID deviceIDs = new DeviceID();
						deviceIDs.id = label;
						deviceIDs.type = (int)ConnectorClass.LogicalDevice;
						deviceIDs.version = type;

						{
							logicalDeviceID = deviceIDs;
							// The logical device is built in a fresh DeviceBuilder with its own
							// builder, so its types and strings stay apart from the calling
							// device's builder, and that inner builder is what is returned.
							DeviceBuilder innerBuilder = new DeviceBuilder(_devdescConverter);
							var deviceInfo = innerBuilder.CreateLogicalDevice(deviceIDs, gsd, dapItem, moduleItem, gsdSubmodule, moduleConnectorID, submoduleNr, profisafeV26, hasIParCRC, hasWdTime2, sharedFileRefs, iParFile);

							return innerBuilder.Builder as IBuilder4;
						}
					}
				}
			}
			logicalDeviceID = null;
			return null;
		}

		private IBuilderDevice CreateLogicalDevice(DeviceID deviceID
			, ISO15745Profile gsd
			, DeviceAccessPointItemT dapItem
			, ModuleItemT moduleItem
			, GsdSubmodule gsdSubmodule
			, int moduleConnectorID
			, int submoduleNr
			, bool profisafeV26
			, bool hasIParCRC
            , bool hasFParamHasWdTime2
            , Dictionary<string, string> fileRefs
			, string iParFile)
		{
			SubmoduleItemBaseT submodule = gsdSubmodule.submoduleItem;
			bool bSafe = gsdSubmodule.PROFIsafeSupported;
			// A non-empty iPar file path marks the submodule as having iPar data.
			bool bHasIPar = !string.IsNullOrEmpty(iParFile);
			IBuilderDeviceIdentification identification = Builder.CreateDeviceIdentification(
				deviceID.type
				, deviceID.id
				, deviceID.version);

			// create device info
			IBuilderDeviceInfo deviceInfo = this.CreateLogicalDeviceInfo(gsd, dapItem, moduleItem, submodule);
			// Safe logical devices get category 101084 in addition to whatever the info already
			// has.
			if (bSafe)
			{
				deviceInfo.AddCategory(101084);
			}

			// create complete device
			IBuilderDevice device = Builder.CreateDevice(identification, deviceInfo);

			// create adapter
			IBuilderSlotAdapter varAdapter = device.CreateSlotAdapter(1, false);

			// create connector
			IBuilderConnector connector = device.AddConnector(
				(int)ConnectorClass.LogicalDevice,
				"Common.LogicalIO",
				varAdapter);
			IBuilderStringRef stringRef = Builder.AddStringRef("", "PROFINET", "PROFINET");
			connector.SetInterfaceName(stringRef);

			// change role from child to parent
			connector.SetConnectorRole(ConnectorRole.CRParent);

			// The logical device's parent connector is implicit, takes its ID from the module
			// connector and is not hosted (-1).
			connector.SetExplicit(false);
			connector.SetConnectorId(moduleConnectorID);
			connector.SetHostPath(-1);
            // Required libraries and the driver FB instance are chosen from bSafe and profisafeV26
            // in AddSafetyLibs.
            AddSafetyLibs(connector, bSafe, profisafeV26);

            // Worked sizes: with neither flag the map is 80; with an iPar CRC it is 112; with both
            // iPar CRC and second watchdog time it is 128. The same size is written into the
            // FParameter section of the safety config below, so the two must change together.
            uint logicalDataSize = 80;// 48 (F_SendChecksum|F_ReceieveChecksum|F_IO_CRC) + 32 (Fpar CRC32)
            uint mapOffset = 48;// 48 (F_SendChecksum|F_ReceieveChecksum|F_IO_CRC)
            if (hasIParCRC)
            {
                logicalDataSize += 32;
            }
            if (hasFParamHasWdTime2)
            {
                logicalDataSize += 16;
            }
            if (bSafe)
            {
				IBuilderParameterSection parameterSection = connector.AddParameterSection(GetStringRef("", "FParam", "FParam"));
                IBuilderParameter parameter = this.CreateFParameter(connector
                    , submoduleNr
                    , gsdSubmodule.fRecordData
                    , parameterSection);
                //logical device data map
                if (parameter is IBuilderParameter4)
                {
                    IBuilderParameter4 parameter4 = parameter as IBuilderParameter4;
                    parameter4.SetLogicalParameter(true);
                    parameter4.SetMapSize(logicalDataSize);
                    parameter4.SetMapOffset(mapOffset);
                }
                //write access to iPar-Server
                if (bHasIPar)
				{
					int recordDataNr = 0;
					foreach (GsdRecordData recordData in gsdSubmodule.recordData)
					{
						string type = Types.TParameterRecordData + recordData.length;
						this.TypeFactory.CreateRecordDataType(recordData.length);
						IBuilderStringRef name = this.TextFactory.CreateStringRef(recordData.Name);
						IBuilderValueType value = this.ValueFactory.CreateRecordDataValue(recordData);
						int paramID = ParamIDFactory.CreateRecordDataID(submoduleNr, recordDataNr++);
						IBuilderParameter4 pRecordData = connector.AddParameter(paramID, type, name, value) as IBuilderParameter4;
						pRecordData.SetLogicalParameter(true);
						pRecordData.SetMapSize(recordData.length * 8);
						pRecordData.SetMapOffset(64);
					}
				}
            }
			// The safety config is attached to the device info as a custom XML element, and only
			// when the info supports custom types.
			IBuilderAddCustomType addCustomType = deviceInfo as IBuilderAddCustomType;
			if (addCustomType != null)
			{
				SafetyConfig config = new ExternalConverter.Config.SafetyConfig();
				config.ConnectorID = moduleConnectorID;

				int inputID = ParamIDFactory.CreateInputID(submoduleNr, 0);
				int outputID = ParamIDFactory.CreateOutputID(submoduleNr, 0);

				// Input and output ranges each span 2048 IDs from index 0 of the submodule, so a
				// start ID S covers S to S + 2047.
				config.MappingParameter = new MappingParameter();
				config.MappingParameter.Inputs.StartID = inputID;
				config.MappingParameter.Inputs.EndID = inputID + (2048 - 1);
				config.MappingParameter.Outputs.StartID = outputID;
				config.MappingParameter.Outputs.EndID = outputID + (2048 - 1);
				if(bSafe)
                {
					{//safe parameters
						// The F-parameter entry describes one section of logicalDataSize bits from
						// offset 0, matching the map size set on the F-parameter above.
						SafetyConfigParameter configParameter = new SafetyConfigParameter();

						configParameter.ParamID = ParamIDFactory.CreateFParamRecordDataID(submoduleNr);
						ExternalConverter.Config.Component fpPar = new ExternalConverter.Config.Component();
						fpPar.Path = "FParameter";
						{
							ExternalConverter.Config.Section fparSection = new ExternalConverter.Config.Section();
							fparSection.Length = logicalDataSize;
							fparSection.Offset = 0;
							fpPar.Sections.Add(fparSection);
						}
						configParameter.Components.Add(fpPar);

						config.AddProtocolParameter(configParameter);


						if (bHasIPar)
						{
							// Each iPar record gets a device parameter entry under "RecordData"
							// with a section of length × 8 from offset 0, in the same order and
							// IDs as the record parameters above.
							int recordDataNr = 0;
							foreach (GsdRecordData recordData in gsdSubmodule.recordData)
							{
								int paramID = ParamIDFactory.CreateRecordDataID(submoduleNr, recordDataNr++);

 								SafetyConfigParameter configRecordParameter = new SafetyConfigParameter();

								configRecordParameter.ParamID = paramID;
								ExternalConverter.Config.Component fpRecordPar = new ExternalConverter.Config.Component();
								fpRecordPar.Path = "RecordData";
								{
									ExternalConverter.Config.Section recordSection = new ExternalConverter.Config.Section();
									recordSection.Length = (uint)recordData.length * 8;
									recordSection.Offset = 0;
									fpRecordPar.Sections.Add(recordSection);
								}
								configRecordParameter.Components.Add(fpRecordPar);

								config.AddDeviceParameter(configRecordParameter);
							}
						}
					}
				}
 
				ObjectNode node = new ObjectNode(config);
				addCustomType.AddCustomType((System.Xml.XmlElement)node);
            }

			// File references are shared by path: two keys naming the same file get one builder
			// file reference, but each key still gets its own "Common.File." entry on the device
			// info.
			Dictionary<string, IBuilderFileRef> commonFiles = new Dictionary<string, IBuilderFileRef>();

			foreach (var fileRef in fileRefs)
			{
				IBuilderFileRef builderFileRef = null;
				//avoid duplicate FileRefIDs
				if (!commonFiles.TryGetValue(fileRef.Value, out builderFileRef))
				{
					builderFileRef = Builder.AddFileRef("", "local", fileRef.Key, fileRef.Value);
					commonFiles.Add(fileRef.Value, builderFileRef);
				}
				deviceInfo.AddFileRef(FILEKEY_COMMON_FILE + fileRef.Key, builderFileRef);
			}

			// The iPar description and its .crc companion are referenced only for safe submodules;
			// the CRC path is the description path plus ".crc".
			if (bHasIPar & bSafe)
			{
				IBuilderFileRef iParFileRef = Builder.AddFileRef("", "local", FILEID_SAFETYIPARDESCRIPTION, iParFile);
				deviceInfo.AddFileRef(FILEKEY_COMMON_SAFETYIPAR, iParFileRef);
				IBuilderFileRef iParFileRefCRC = Builder.AddFileRef("", "local", FILEID_SAFETYIPARDESCRIPTION_CRC, iParFile + ".crc");
				deviceInfo.AddFileRef(FILEKEY_COMMON_SAFETYIPAR_CRC, iParFileRefCRC);
			}
			return device;
		}

        /// <summary>
        /// Sets the attributes of a parameter that is downloaded to the device.
        /// </summary>
        internal static void SetDownloadParameter(IBuilderParameter parameter)
        {
            // Static helper that gives a parameter the attribute set of a downloaded process data
            // value: writable offline, read-only online, not functional.
            parameter.SetAttributeChannel(ChannelType.ProcessData);
            parameter.SetAttributeDownload(true);
            parameter.SetAttributeFunctional(false);
            parameter.SetAttributeOfflineAccess(AccessRight.Readwrite);
            parameter.SetAttributeOnlineAccess(AccessRight.Read);
        }

        /// <summary>
        /// Whether the iParSDD folder exists is checked once per DeviceBuilder and cached; a later
        /// change of FilePath is not examined again.
        /// </summary>
        private bool checkedIParDir = false;
		private bool hasIParDir = false;
		private bool TryGetIParSDD(UInt16 vendorID, UInt16 deviceID, string submoduleID, out string iParFile, out uint iParCRC)
		{
			if (!this.checkedIParDir)
			{
				this.checkedIParDir = true;
				String dirPath = System.IO.Path.Combine(FilePath, "iParSDD");
                hasIParDir = Directory.Exists(dirPath);
			}
			if (hasIParDir)
			{
				String dirPath = System.IO.Path.Combine(FilePath, "iParSDD");
				{//new format 7639
					// Current name scheme: vendor and device IDs in four hex digits plus the
					// submodule ID, such as "002A.0101.SM1.ipar.sdd.xml"; it is tried first and
					// wins when both schemes exist.
					string sddFilename = string.Format("{0:X4}.{1:X4}.{2}", vendorID, deviceID, submoduleID) + ".ipar.sdd.xml";
					string sddFilePath = System.IO.Path.Combine(dirPath, sddFilename);
					if (TryGetIParSDD(sddFilePath, out iParFile, out iParCRC))
					{
						return true;
					}
				}
				{//old format
					// Older scheme built from the GSD file name without extension: FileName
					// "dev.xml" and submodule "SM1" give "dev.SM1.ipar.sdd.xml".
					string sddFilename = System.IO.Path.GetFileNameWithoutExtension(this.FileName) + "." + submoduleID + ".ipar.sdd.xml";
					string sddFilePath = System.IO.Path.Combine(dirPath, sddFilename);
					if (TryGetIParSDD(sddFilePath, out iParFile, out iParCRC))
					{
						return true;
					}
				}
			}
			iParFile = string.Empty;
			iParCRC = 0;
			return false;
		}

		private bool TryGetIParSDD(string sddPath, out string iParFile, out uint iParCRC)
		{
            // A description without its .crc companion is treated as an error rather than a miss,
            // so the import stops with an exception instead of building a device without a CRC.
            if (AuthFile.Exists(sddPath))
            {
                iParFile = sddPath;
                if (!AuthFile.Exists(sddPath + ".crc"))
                {
                    throw new Exception(string.Format("CRC File for \"{0}\" not found !", sddPath));
                }

                iParCRC = ReadCRC(sddPath + ".crc");
                return true;
            }
			iParFile = string.Empty;
			iParCRC = 0;
			return false;
		}

		/// <summary>
		/// ReadCRC
		/// </summary>
		/// <param name="filename">filename</param>
		/// <returns></returns>
		private UInt32 ReadCRC(String filename)
		{
            using (AuthFileStream fs = new AuthFileStream(filename, FileMode.Open, FileAccess.Read))
            {
				using (BinaryReader reader = new BinaryReader(fs))
				{
					// BinaryReader reads the first four bytes as a little-endian UInt32; a file
					// shorter than four bytes throws EndOfStreamException.
					UInt32 crc = reader.ReadUInt32();
					reader.Close();
					return crc;
				}
			}
		}

        #region Module / Device / Submodule info

        /// <summary>
        /// Create logical device info.
        /// </summary>
        /// <param name="gsd">Gsdml profile data.</param>
        /// <param name="dapItem">DAPItem.</param>
        /// <param name="moduleItem">Module item.</param>
        /// <param name="submoduleItem">Submodule item.</param>
        /// <returns>Reference to device info.</returns>
        private IBuilderDeviceInfo CreateLogicalDeviceInfo(
			ISO15745Profile gsd
			, DeviceAccessPointItemT dapItem
			, ModuleItemT moduleItem
			, SubmoduleItemBaseT submoduleItem)
		{
			// Name, info text and order number come from the submodule's ModuleInfo, or from the
			// module's when the submodule has none; the vendor name is always asked from the
			// submodule's own ModuleInfo, which may be null here.
			ModuleInfoT modinfo = submoduleItem.ModuleInfo;
			if (modinfo == null)
			{
				modinfo = moduleItem.ModuleInfo;
			}

			IBuilderStringRef nameRef = this.TextFactory.CreateStringRef(modinfo.Name);
			IBuilderStringRef infoRef = this.TextFactory.CreateStringRef(modinfo.InfoText);
			IBuilderStringRef vendorRef = this.TextFactory.GetVendorName(submoduleItem.ModuleInfo);
			string orderID = string.Empty;
			if (modinfo.OrderNumber != null)
			{
				orderID = modinfo.OrderNumber.Value;
			}
			IBuilderFileRef iconRef = this.GraphicsFactory.GetIcon(submoduleItem);
			IBuilderFileRef imageRef = this.GraphicsFactory.GetImage(submoduleItem.Graphics);

			return Builder.CreateDeviceInfo(nameRef, infoRef, vendorRef, orderID, imageRef, iconRef);
		}
        #endregion
        #region Slot / DAP / Module

        internal void CreateDAPSubmoduleConnector
			(IBuilderDevice2 device
			, IBuilder3 builder,
			DeviceAccessPointItemT dapItem, ISO15745Profile gsd)
		{
			// Subslot numbers are raised by one and sorted as in CreatePhysicalSubslotParameter,
			// and each usable submodule reference is wrapped in a ModuleRef for slot matching.
			ValueList<ushort> phySub = ValueList<ushort>.Create(dapItem.PhysicalSubslots, System.TypeCode.UInt16);
			List<ushort> iecSubslots = new List<ushort>(phySub.GetValues(input => ++input));
			iecSubslots.Sort();

			// zu submodulen mappen
			List<ModuleRef> refs = new List<ModuleRef>();
			foreach (UseableSubmodulesTSubmoduleItemRef moduleRef in dapItem.UseableSubmodules)
			{
				// map each use modules to reference class
				ModuleRef mr = new ModuleRef(moduleRef);
				refs.Add(mr);
			}

			//	Wenn eine Sublotlist für ein Submodul existiert
			//		Wenn fixedInSubSlot == 0
			//			Wenn useableSubslots > 1
			//				Mache Slot mit UseableSlots
			//			Else (if useableSubslot <= 1 )
			//				müsste eigentlich diese arbeit schon machen
			//	Wenn keine Sublotlist existiert, dann erstelle aus fixedInSubslot ein nummer.

			//Slots in range von 16 bis slotRange sind die Auto-adpters. 
			//In der Ausweitung (slotRange +) wird wieder über alle Module geschaut, ob die Motule-Sublots NUR eine Submodule haben können.
			//Wenn ja dann wird dieses Submodule als Slot(adapter) genommen.
			List<ModuleRef> refsTmpBefore = null;
			// slotRange gets the loop index at which the set of matching references first differs
			// from that of the highest subslot; it stays 0 if all match the same set. With
			// subslots [1,2,3] matched by {A},{A},{B} from the top, index 1 matches and index 0
			// differs, so slotRange becomes 0.
			uint slotRange = 0;
            for (int i = iecSubslots.Count - 1; i >= 0; i--)//von hinten gibs
			{
				ushort slotNr = iecSubslots[i];

				if (refsTmpBefore == null)
				{
					refsTmpBefore = refs.FindAll(x => x.MatchSlot(slotNr));
					continue;
				}

				List<ModuleRef> refsTmpCurrent = refs.FindAll(x => x.MatchSlot(slotNr));
				if (refsTmpBefore.Count == refsTmpCurrent.Count)
				{
					List<ModuleRef> refsTest = new List<ModuleRef>(refsTmpCurrent.Intersect(refsTmpBefore));
					if (refsTest.Count == refsTmpBefore.Count)
					{
						continue;
					}
                }
				slotRange = (uint)i;
				break;
			}

			// subslotList keeps only SubslotList entries for existing subslots, and maxSlot is the
			// highest such number.
			List< SubslotListTSubslotItem> subslotList = new List<SubslotListTSubslotItem>();
			ushort maxSlot = 0;

			// Subslots sammeln
			if (dapItem.SubslotList != null)
			{
				foreach (SubslotListTSubslotItem subslotItem in dapItem.SubslotList)
				{
					if (iecSubslots.Contains(subslotItem.SubslotNumber))
					{
						subslotList.Add(subslotItem);
						if (subslotItem.SubslotNumber > maxSlot)
						{
							maxSlot = subslotItem.SubslotNumber;
						}
					}
				}
			}

			// A SubslotList naming a higher subslot raises slotRange to it, so every named subslot
			// up to there gets a slot adapter rather than falling into the var adapter.
			if (maxSlot > slotRange)
			{
				slotRange = maxSlot;
			}
            // for cascaded module (5013_stb)
            if (iecSubslots.Count > 1)
            {
                List<UInt16> testSlots = iecSubslots.FindAll(s => s > slotRange);
				if ((iecSubslots.Count - (iecSubslots.FindAll(s => s > slotRange).Count)) == 1)
				{
					slotRange = iecSubslots[iecSubslots.Count - 1];
                }
            }

			//Slot Connectoren aufbauen. einmal ein auto-connector-adapter usw.
			IBuilderConnector3 connector = null;
			// varCount counts the subslots handled so far; a var adapter made for the rest gets
			// the total count minus varCount as maximum, so 5 subslots with 2 already placed give
			// 3, and the loop stops there.
			int varCount = 0;
			foreach (ushort slotNr in iecSubslots)
			{
				// find module with main slot
				// Matching ModuleRef
				ModuleRef moduleRef = refs.Find(x => x.fixedInSlots.Contains(slotNr));

				if (moduleRef != null)
				{
					IBuilderModule ownedModule = null;
					IBuilderModuleList moduleList = null;
					//prevent NullReferenceException
					SubmoduleItemT submoduleItem = gsd.GetSubmoduleItem(moduleRef.moduleItemTarget) as SubmoduleItemT;
					if (submoduleItem != null)
					{
						ownedModule = CreateGlobalSubmodule(submoduleItem);
						moduleList = device.CreateModuleList(ownedModule);
					}
					PortSubmoduleItemT moduleItem = gsd.GetSubmoduleItem(moduleRef.moduleItemTarget) as PortSubmoduleItemT;
					if (moduleItem != null)
					{
						ownedModule = CreateGlobalPortSubmodule(moduleItem);
						moduleList = device.CreateModuleList(ownedModule);
					}
					SubslotListTSubslotItem subslot = subslotList.Find(x => x.SubslotNumber == slotNr);
					if (subslot != null)
					{
						string name = TextFactory.CreateIOName(subslot.TextId);
						if (ownedModule is IBuilderModule2)
						{
							(ownedModule as IBuilderModule2).SetBasename(name);
						}
					}

					//note: forall modulerefs must module list created
					{
						IBuilderFixedAdapter adapter = device.CreateFixedAdapter(moduleList);
						// The first adapter of any kind creates the DAP submodule connector with
						// ID 16, host path 0 and explicit set; later adapters are appended to it
						// in subslot order.
						if (connector == null)
						{
							connector = device.AddConnector(
							(int)ConnectorClass.PROFINETSubmodule,
							"Profinet.DAP.Submodules",
							adapter) as IBuilderConnector3;
							IBuilderStringRef moduleConnectorName = builder.AddStringRef("", "Submodules", "Submodules");
							connector.SetInterfaceName(moduleConnectorName);
							connector.SetConnectorRole(ConnectorRole.CRParent);
							connector.SetExplicit(true);
							connector.SetConnectorId(16);
							connector.SetHostPath(0);
						}
						else
						{
							connector.AddAdapter(adapter);
						}
					}
				}
				else if (slotNr <= slotRange)
				{
					IBuilderModule ownedModule = null;
					IBuilderSlotAdapter2 adapter=null;
					if (device is IBuilderDeviceModuleElements5)
					{
						// Where the device supports it, the slot adapter is created with its
						// subslot number.
						adapter = (device as IBuilderDeviceModuleElements5).CreateSlotAdapter(1, true, slotNr
							) as IBuilderSlotAdapter2;
					}
					else
					{
						adapter = device.CreateSlotAdapter(1, true) as IBuilderSlotAdapter2;
					}
					// find list
					moduleRef = refs.Find(x => x.usedInSlots.Contains(slotNr));
					if (moduleRef != null)
					{
						//prevent NullReferenceException
						SubmoduleItemT submoduleItem = gsd.GetSubmoduleItem(moduleRef.moduleItemTarget) as SubmoduleItemT;
						if (submoduleItem != null)
						{
							ownedModule = CreateGlobalSubmodule(submoduleItem);
							IBuilderModuleList moduleList = device.CreateModuleList(ownedModule);
							adapter.SetModuleList(moduleList);
						}
						PortSubmoduleItemT portsubmoduleItem = gsd.GetSubmoduleItem(moduleRef.moduleItemTarget) as PortSubmoduleItemT;
						if (portsubmoduleItem != null)
						{
							ownedModule = CreateGlobalPortSubmodule(portsubmoduleItem);
							IBuilderModuleList moduleList = device.CreateModuleList(ownedModule);
							adapter.SetModuleList(moduleList);
						}
					}
					SubslotListTSubslotItem sub = subslotList.Find(x => x.SubslotNumber == slotNr);
					if (sub != null)
					{

						string name = TextFactory.CreateIOName(sub.TextId);
						adapter.AddSlotName(name);
					}

					if (connector == null)
					{
						connector = device.AddConnector(
						(int)ConnectorClass.PROFINETSubmodule,
						"Profinet.DAP.Submodules",
						adapter) as IBuilderConnector3;
						IBuilderStringRef moduleConnectorName = builder.AddStringRef("", "Submodules", "Submodules");
						connector.SetInterfaceName(moduleConnectorName);
						connector.SetConnectorRole(ConnectorRole.CRParent);
						connector.SetExplicit(true);
						connector.SetConnectorId(16);
						connector.SetHostPath(0);
					}
					else
					{
						connector.AddAdapter(adapter);
					}

				}
				else
				{
					IBuilderVarAdapter adapter = device.CreateVarAdapter();
					adapter.SetMax(iecSubslots.Count - varCount);
					if (connector == null)
					{
						connector = device.AddConnector(
						(int)ConnectorClass.PROFINETSubmodule,
						"Profinet.DAP.Submodules",
						adapter) as IBuilderConnector3;
						IBuilderStringRef moduleConnectorName = builder.AddStringRef("", "Submodules", "Submodules");
						connector.SetInterfaceName(moduleConnectorName);
						connector.SetConnectorRole(ConnectorRole.CRParent);
						connector.SetExplicit(true);
						connector.SetConnectorId(16);
						connector.SetHostPath(0);
					}
					else
					{
						connector.AddAdapter(adapter);
					}
					break;
				}
				varCount++;
			}

			if (connector != null)
			{
				// Every reference adds its interface name to the connector as an additional
				// interface.
				foreach (ModuleRef refso in refs)
				{
					string name = SubmoduleConnectorManager.CreateInterfaceName(
						gsd, dapItem,
						refso.moduleItemTarget);
					connector.AddAdditionalInterface(name);
				}
			}

			if (connector != null)
			{
				foreach (ModuleRef refso in refs)
				{
					// A descriptive interface lists the allowed, used and fixed subslots: vendor
					// 42, device 257, only a used list and target "SM1" give
					// "Profinet-SubmodulRef.0x002A_0x0101 used='<used list>' submoduleID='SM1'";
					// references with all three lists empty add nothing.
					string interfaces = string.Empty;

					if (!refso.allowedInSlots.Empty)
					{
						interfaces += "allowed='" + refso.allowedInSlots.ToString() + "'";
					}

					if (!refso.usedInSlots.Empty)
					{
						if (!string.IsNullOrEmpty(interfaces)) interfaces += " ";
						interfaces += "used='" + refso.usedInSlots.ToString() + "'";
					}

					if (!refso.fixedInSlots.Empty)
					{
						interfaces += "fixed='" + refso.fixedInSlots.ToString() + "'";
					}

					if (!string.IsNullOrEmpty(interfaces))
					{
						UInt16 vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
						UInt16 deviceID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);

						interfaces = "Profinet-SubmodulRef." + string.Format("0x{0:X4}_0x{1:X4}", vendorID, deviceID)+ " " + interfaces +
						" submoduleID='" + refso.moduleItemTarget + "'";
						connector.AddAdditionalInterface(interfaces);
					}

				}
			}
		}

		/// <summary>
		/// Writes slots as a bracketed list with runs shortened by "..": [1,2,3] gives "[1..3]",
		/// [1,3] gives "[1 3]", and an empty array gives "[]".
		/// </summary>
		private static string CreateSlotGroupName(ushort[] slots)
		{
			string ret = "[";
			bool last = false;
			for (int i = 0; i < slots.Length; i++)
			{
				bool lastChar = (i == slots.Length - 1);
				if (i > 0)
				{
					bool current = slots[i] == slots[i - 1] + 1;
					if (current && !last)
					{
						ret += "..";
						if (lastChar)
						{
							ret += slots[i].ToString();
						}
					}
					else if (!current & last)
					{
						ret += slots[i].ToString();
					}
					else if (current & last)
					{
						if (lastChar)
						{
							ret += slots[i].ToString();
						}
					}
					else
					{
						ret += " " + slots[i].ToString();
					}

					last = current;
				}
				else
				{
					ret += slots[i].ToString();
				}
			}
			ret += "]";
			return ret;
		}

		/// <summary>
		/// Create submodule info.
		/// </summary>
		/// <param name="builder">Device builder.</param>
		/// <param name="dapItem">Device access point item.</param>
		/// <param name="submoduleItem">Submodule item.</param>
		/// <returns></returns>
		private IBuilderDeviceInfo CreateSubmoduleInfo(IBuilder2 builder, DeviceAccessPointItemT dapItem, SubmoduleItemT submoduleItem)
		{
			// Falls back to the DAP's ModuleInfo for a submodule without one; every global
			// submodule info gets category 84.
			ModuleInfoT moduleInfo = submoduleItem.ModuleInfo;
			if (moduleInfo == null)
			{
				moduleInfo = dapItem.ModuleInfo;
			}
			IBuilderStringRef nameRef = this.TextFactory.CreateStringRef(moduleInfo.Name);
			IBuilderStringRef infoRef = this.TextFactory.CreateStringRef(moduleInfo.InfoText);
			IBuilderStringRef vendorRef = this.TextFactory.GetVendorName(submoduleItem.ModuleInfo);
			string orderID = string.Empty;
			if (moduleInfo.OrderNumber != null)
			{
				orderID = moduleInfo.OrderNumber.Value;
			}
			IBuilderFileRef iconRef = this.GraphicsFactory.GetIcon(submoduleItem);
			IBuilderFileRef imageRef = this.GraphicsFactory.GetImage(submoduleItem.Graphics);

			IBuilderDeviceInfo i_BuilderDeviceInfo = Builder.CreateDeviceInfo(nameRef, infoRef, vendorRef, orderID, imageRef, iconRef);
			i_BuilderDeviceInfo.AddCategory(84);
			return i_BuilderDeviceInfo;
		}
		/// <summary>
		/// Same steps as CreateSubmoduleInfo for port submodules, also with category 84.
		/// </summary>
		private IBuilderDeviceInfo CreatePortSubmoduleInfo(IBuilder2 builder, DeviceAccessPointItemT dapItem,
							PortSubmoduleItemT submoduleItem)
		{
			ModuleInfoT moduleInfo = submoduleItem.ModuleInfo;
			if (moduleInfo == null)
			{
				moduleInfo = dapItem.ModuleInfo;
			}
			IBuilderStringRef nameRef = TextFactory.CreateStringRef(moduleInfo.Name);
			IBuilderStringRef infoRef = TextFactory.CreateStringRef(moduleInfo.InfoText);
			IBuilderStringRef vendorRef = TextFactory.GetVendorName(submoduleItem.ModuleInfo);
			string orderID = string.Empty;
			if (moduleInfo.OrderNumber != null)
			{
				orderID = moduleInfo.OrderNumber.Value;
			}
			IBuilderFileRef iconRef = GraphicsFactory.GetIcon(submoduleItem);
			IBuilderFileRef imageRef = GraphicsFactory.GetImage(submoduleItem.Graphics);
			IBuilderDeviceInfo i_BuilderDeviceInfo = Builder.CreateDeviceInfo(nameRef, infoRef, vendorRef, orderID, imageRef, iconRef);
			i_BuilderDeviceInfo.AddCategory(84);
			return i_BuilderDeviceInfo;
		}

		/// <summary>
		/// Builds a category chain on the DAP's info: the main family, such as "PROFINET_IO" shown
		/// as "I/O", then the product family below it, then the DAP's own category below the
		/// deepest one. Without a family the DAP category hangs under "PROFINET_" plus the vendor
		/// ID in four hex digits, such as "PROFINET_002A", which is not added here.
		/// </summary>
		internal void AddDAPCategory(IBuilder3 builder, IBuilderDeviceInfo3 info, ISO15745Profile gsd, DeviceAccessPointItemT dapItem)
		{
			ushort vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);

			FamilyT family = gsd.ProfileBody.DeviceFunction.Family;

			string parentID = string.Format("PROFINET_{0:X4}", vendorID);
			if (family != null)
			{
				string ClassRef = "PROFINET_" + family.MainFamily.ToString();
				string classValue = GetText(family.MainFamily);
				IBuilderStringRef classRef = builder.AddStringRef("", ClassRef, classValue);
				info.AddSubCategory(classRef, ClassRef);
				parentID = ClassRef;
				if (!string.IsNullOrEmpty(family.ProductFamily) && !string.IsNullOrWhiteSpace(family.ProductFamily))
				{
					// The product family ID is the class ID plus an IEC identifier built from the
					// product family text, and it becomes the parent for the DAP category.
					string ProductRef = ClassRef + "_" + Online.PNScanInfo.BuildIecIdentifier(family.ProductFamily);
					parentID = ProductRef;
					IBuilderStringRef classRef1 = builder.AddStringRef("", ProductRef, family.ProductFamily);
					info.AddSubCategory(classRef1, ProductRef, ClassRef);
				}
			}


			// The DAP's own category ID is the current parent ID plus "_" and the IO name of the
			// category text.
			ModuleInfoT modInfo = dapItem.ModuleInfo;
			if (modInfo != null && !string.IsNullOrEmpty(modInfo.CategoryRef))
			{
				CategoryItemT item = (CategoryItemT)gsd.GetCategoryItem(modInfo.CategoryRef);
				if (item != null)
				{
					IBuilderStringRef nameRef = this.TextFactory.CreateStringRef(item);
					string catRef = parentID
						+ "_" + TextFactory.CreateIOName(item.TextId);
					info.AddSubCategory(nameRef, catRef, parentID);
				}
			}
		}

        private string GetText(FamilyEnumT mainFamily)
        {
            // Families with a readable name get one with spaces or slashes; any other family is
            // shown by its enum name.
            switch (mainFamily)
            {
                case FamilyEnumT.SwitchingDevices:
                    return "Switching Devices";
                case FamilyEnumT.IO:
                    return "I/O";
                case FamilyEnumT.NCRC:
                    return "NC/RC";
                case FamilyEnumT.IdentSystems:
                    return "Ident Systems";
                case FamilyEnumT.PAProfiles:
                    return "PA Profiles";
                case FamilyEnumT.NetworkComponents:
                    return "Network Components";
            }
            return mainFamily.ToString();
        }
        /// <summary>
        /// Fills the submodule category data. (Profisafe)
        /// </summary>
        /// <param name="builder">The builder.</param>
        /// <param name="di">The info.</param>
        /// <param name="gsd">The gsd.</param>
        /// <param name="moduleInfo">The module info.</param>
        internal void AddSubCategory(IBuilder3 builder, IBuilderDeviceInfo di
			, ISO15745Profile gsd, ModuleInfoT moduleInfo)
		{
			// Adds the module's category under the ID "PROFINET_MOD_<vendor>_<device>_<category>",
			// such as "PROFINET_MOD_002A_0101_" followed by the IEC identifier of the category ID,
			// and a SubCategory1Ref entry as its child. Nothing is added without a CategoryRef or
			// when the info lacks IBuilderDeviceInfo2.
			if (moduleInfo != null && !string.IsNullOrEmpty(moduleInfo.CategoryRef))
			{
				IBuilderDeviceInfo2 info = di as IBuilderDeviceInfo2;
				if (info != null)
				{
					CategoryItemT item = (CategoryItemT)gsd.GetCategoryItem(moduleInfo.CategoryRef);
					if (item != null)
					{
						IBuilderStringRef nameRef = TextFactory.CreateStringRef(item);
						UInt16 vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
						UInt16 deviceID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);
						string parentID = string.Format("PROFINET_MOD_{0:X4}_{1:X4}_{2}", vendorID, deviceID, Online.PNScanInfo.BuildIecIdentifier(item.ID));
						(di as IBuilderDeviceInfo3).AddSubCategory(nameRef, parentID);
						if(moduleInfo.SubCategory1Ref != null)
						{
							CategoryItemT subCategory = (CategoryItemT)gsd.GetCategoryItem(moduleInfo.SubCategory1Ref);
							if (subCategory != null)
							{
								IBuilderStringRef subNameRef = TextFactory.CreateStringRef(subCategory);
								string subParentID = string.Format("PROFINET_MOD_{0:X4}_{1:X4}_{2}", vendorID, deviceID, Online.PNScanInfo.BuildIecIdentifier(subCategory.ID));
								(di as IBuilderDeviceInfo3).AddSubCategory(subNameRef, subParentID, parentID);
							}
						}
                    }
				}
			}
		}
		#endregion
		#region create modules / functionality

		/// <summary>
		/// Create global submodule.
		/// </summary>
		/// <param name="defaultItem"></param>
		/// <returns></returns>
		internal IBuilderModule CreateGlobalSubmodule(SubmoduleItemT defaultItem)
		{
			// The module entry on Device is keyed by the item's plain ID; port submodules and
			// modules below are keyed the same way.
			IBuilderModule module = null;
			module = this.Device.CreateModuleDevice(defaultItem.ID);
			return module;
		}

        /// <summary>
        /// Create global portsubmodule.
        /// </summary>
        /// <param name="defaultItem"></param>
        /// <returns></returns>
        internal IBuilderModule CreateGlobalPortSubmodule(PortSubmoduleItemT defaultItem)
        {
            return this.Device.CreateModuleDevice(defaultItem.ID);
        }

		/// <summary>
		/// Create global module.
		/// </summary>
		/// <param name="defaultItem"></param>
		/// <returns></returns>
		internal IBuilderModule CreateGlobalModule(ModuleItemT defaultItem)
		{
			IBuilderModule module = null;
			module = this.Device.CreateModuleDevice(defaultItem.ID);
			return module;
		}

		/// <summary>
		/// Create module connectors.
		/// </summary>
		/// <param name="moduleDevice">Device.</param>
		/// <param name="dapItem">Device access point item.</param>
		internal void CreateDAPModuleConnectors(IBuilderDevice2 moduleDevice,
			IBuilder3 builder,
			DeviceAccessPointItemT dapItem, ISO15745Profile gsd)
		{
			// SlotManager supplies physical slots and module references and groups them; slotList
			// keeps only SlotList entries for physical slots, and the highest of them is passed to
			// GroupSlots.
			SlotManager manager = new SlotManager(dapItem, gsd);
			List<UInt16> iecSlots = manager.PhysicalSlots;
			List<ModuleRef> modRefs = manager.ModuleRefs;
			List<SlotListTSlotItem> slotList = new List<SlotListTSlotItem>();
			ushort maxSlot = 0;

			// Slots sammeln
			if (dapItem.SlotList != null)
			{
				foreach (SlotListTSlotItem slotItem in dapItem.SlotList)
				{
					if (iecSlots.Contains(slotItem.SlotNumber))
					{
						slotList.Add(slotItem);
						if (slotItem.SlotNumber > maxSlot)
						{
							maxSlot = slotItem.SlotNumber;
						}
					}
				}
			}
			List<ModuleGroup> groups = manager.GroupSlots(iecSlots, modRefs, maxSlot);
			ModuleConnectorManager connectorManager = new ModuleConnectorManager(this, gsd);
			foreach (ModuleGroup group in groups)
			{
				// Each group gets one interface name: the main interface name plus its slot list,
				// so slots 1 to 3 add "[1..3]".
				string name = CreateSlotGroupName(group.Slots.ToArray());
				string interfaceName = connectorManager.CreateMainInterfaceName(dapItem) + name;
				List<string> names = new List<string>();
				foreach (ModuleRef modRef in group.ModuleRefs)
				{
					names.Add(modRef.moduleItemTarget);
				}
				// Fixed group: every module fixed in one of the group's slots joins one module
				// list in slot order, and one fixed adapter holds that list.
				if (group.AdapterType == SlotType.Fixed)
				{
					IBuilderModuleList moduleList = null;
					for (int i = 0; i < group.Slots.Count; i++)
					{
						ushort slotNr = group.Slots[i];
						foreach (ModuleRef modRef in group.ModuleRefs)
						{
							if (modRef.fixedInSlots.Contains(slotNr))
							{
								ModuleItemT moduleItem = gsd.GetModuleItem(modRef.moduleItemTarget);
								if (moduleItem != null)
								{
									IBuilderModule ownedModule = CreateGlobalModule(moduleItem);
									if (moduleList == null)
									{
										moduleList = Device.CreateModuleList(ownedModule);
									}
									else
									{
										moduleList.AddModule(ownedModule);
									}

									SlotListTSlotItem slot = slotList.Find(x => x.SlotNumber == slotNr);
									if (slot == null)
									{
										// A slot without SlotList text leaves its module unnamed;
										// either way the search moves on to the next slot.
										break;
									}
									string slotName = TextFactory.CreateIOName(slot.TextId);
									if (ownedModule is IBuilderModule2)
									{
										(ownedModule as IBuilderModule2).SetBasename(slotName);
									}
									break;
								}
							}
						}
					}
					if (moduleList != null)
					{
						IBuilderFixedAdapter fixedAdapter = ((IBuilderDeviceModuleElements)moduleDevice).CreateFixedAdapter(moduleList);
						IBuilderConnector3 connector = connectorManager.CreateConnector(moduleDevice, interfaceName, fixedAdapter, names);
					}
				}
				else if (group.AdapterType == SlotType.Slot)
				{
					// Slot group: one slot adapter per slot, filled with the first module used
					// there; the first adapter creates the group's connector and later ones are
					// added to it.
					IBuilderConnector3 connector = null;
					for (int i = 0; i < group.Slots.Count; i++)
					{
						ushort slotNr = group.Slots[i];
						IBuilderSlotAdapter2 slotAdapter;
						if (moduleDevice is IBuilderDeviceModuleElements5)
						{
							slotAdapter = (moduleDevice as IBuilderDeviceModuleElements5).CreateSlotAdapter(1, true, slotNr) as IBuilderSlotAdapter2;
						}
						else
						{
							slotAdapter = moduleDevice.CreateSlotAdapter(1, true) as IBuilderSlotAdapter2;
						}
						SlotListTSlotItem slot = slotList.Find(x => x.SlotNumber == slotNr);
						if (slot != null)
						{
							string slotName = TextFactory.CreateIOName(slot.TextId);
							slotAdapter.AddSlotName(slotName);
						}
						foreach (ModuleRef modRef in group.ModuleRefs)
						{
							if (modRef.usedInSlots.Contains(slotNr))
							{
								ModuleItemT moduleItem = gsd.GetModuleItem(modRef.moduleItemTarget);
								IBuilderModule ownedModule = CreateGlobalModule(moduleItem);
								IBuilderModuleList moduleList = Device.CreateModuleList(ownedModule);
								slotAdapter.SetModuleList(moduleList);
								break;
							}
						}
						if (connector == null)
						{
							connector = connectorManager.CreateConnector(moduleDevice, interfaceName, slotAdapter, names);
							continue;
						}
						connector.AddAdapter(slotAdapter);
					}
				}
				else if (group.AdapterType == SlotType.Auto)
				{
					// Auto group: one module per slot, from the first matching reference, goes
					// into a shared list, and a var adapter takes up to one module per slot.
					// Placeholder objects are enabled here, but not in
					// CreateModuleSubmoduleConnectors.
					IBuilderModuleList moduleList = null;
					for (int j = 0; j < group.Slots.Count; j++)
					{
						ushort slotNr = group.Slots[j];
						foreach (ModuleRef modRef in group.ModuleRefs)
						{
							IBuilderModule ownedModule = null;
							if (modRef.usedInSlots.Contains(slotNr))
							{
								ModuleItemT moduleItem = gsd.GetModuleItem(modRef.moduleItemTarget);
								ownedModule = CreateGlobalModule(moduleItem);
								if (moduleList == null)
								{
									moduleList = Device.CreateModuleList(ownedModule);
									break;
								}
								moduleList.AddModule(ownedModule);
								break;
							}
						}
					}
					IBuilderVarAdapter varAdapter = ((IBuilderDeviceModuleElements)moduleDevice).CreateVarAdapter();
					varAdapter.SetMax(group.Slots.Count);
					SetSupportPlaceholderObjects(varAdapter, true);
					if (varAdapter is IBuilderVarAdapter2 && moduleList != null)
					{
						((IBuilderVarAdapter2)varAdapter).SetModuleList(moduleList);
					}
					IBuilderConnector3 connector = connectorManager.CreateConnector(moduleDevice, interfaceName, varAdapter, names);
				}
			}
		}

        /// <summary>
        /// Produces &lt;Input&gt;&lt;value&gt;true&lt;/value&gt;&lt;/Input&gt; for true; XmlConvert
        /// writes booleans in lowercase.
        /// </summary>
        private System.Xml.XmlDocument CreateXmlDocument(bool bValue)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("Input"));

            doc.DocumentElement.AppendChild(doc.CreateElement("value"));
            doc.DocumentElement["value"].InnerText = XmlConvert.ToString(bValue);
            return doc;
        }

        /// <summary>
        /// The call goes through the generic extension interface and only when the adapter offers a
        /// function by that name; passing false changes nothing.
        /// </summary>
        private void SetSupportPlaceholderObjects(IBuilderVarAdapter varAdapter, bool bEnable)
        {
            if (bEnable)
            {
                PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider provider =
                    varAdapter as PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider;

                if (provider != null && provider.IsFunctionAvailable("SetSupportPlaceholderObjects"))
                {
                    provider.CallFunction("SetSupportPlaceholderObjects", CreateXmlDocument(bEnable));
                }
            }
        }

        /// <summary>
        /// Create module connectors.
        /// </summary>
        /// <param name="moduleDevice">Device.</param>
        /// <param name="moduleItem">Module item.</param>
        internal void CreateModuleSubmoduleConnectors(int hostPath,
			IBuilderModuleDevice2 moduleDevice,
			ModuleItemT moduleItem, ISO15745Profile gsd)
		{
			// Same grouping as CreateDAPModuleConnectors one level down: a module's subslots are
			// grouped, and each group gets a fixed, slot or var adapter of submodules on a
			// connector hosted at hostPath. References that are not regular submodules are
			// skipped.
			SlotManager manager = new SlotManager(moduleItem, gsd);
			List<UInt16> iecSlots = manager.PhysicalSlots;
			List<ModuleRef> modRefs = manager.ModuleRefs;
			List<SubslotListTSubslotItem> slotList = new List<SubslotListTSubslotItem>();
			ushort maxSlot = 0;

			// Slots sammeln
			if (moduleItem.SubslotList != null)
			{
				foreach (SubslotListTSubslotItem slotItem in moduleItem.SubslotList)
				{
					if (iecSlots.Contains(slotItem.SubslotNumber))
					{
						slotList.Add(slotItem);
						if (slotItem.SubslotNumber > maxSlot)
						{
							maxSlot = slotItem.SubslotNumber;
						}
					}
				}
			}

			List<ModuleGroup> groups = manager.GroupSlots(iecSlots, modRefs, maxSlot);
			SubmoduleConnectorManager connectorManager = new SubmoduleConnectorManager(this, gsd);
			foreach (ModuleGroup group in groups)
			{
				string name = CreateSlotGroupName(group.Slots.ToArray());
				string interfaceName = connectorManager.CreateMainInterfaceName(moduleItem) + name;
				List<string> names = new List<string>();
				foreach (ModuleRef modRef in group.ModuleRefs)
				{
					names.Add(modRef.moduleItemTarget);
				}
				if (group.AdapterType == SlotType.Fixed)
				{
					IBuilderModuleList moduleList = null;
					for (int i = 0; i < group.Slots.Count; i++)
					{
						ushort slotNr = group.Slots[i];
						foreach (ModuleRef modRef in group.ModuleRefs)
						{
							if (modRef.fixedInSlots.Contains(slotNr))
							{
								SubmoduleItemT subModule = gsd.GetSubmoduleItem(modRef.moduleItemTarget) as SubmoduleItemT;
								if (subModule != null)
								{
									IBuilderModule ownedModule = CreateGlobalSubmodule(subModule);
									if (moduleList == null)
									{
										moduleList = Device.CreateModuleList(ownedModule);
									}
									else
									{
										moduleList.AddModule(ownedModule);
									}

									SubslotListTSubslotItem slot = slotList.Find(x => x.SubslotNumber == slotNr);
									if (slot == null)
									{
										break;
									}
									string slotName = TextFactory.CreateIOName(slot.TextId);
									if (ownedModule is IBuilderModule2)
									{
										(ownedModule as IBuilderModule2).SetBasename(slotName);
									}
									break;
								}
							}
						}
					}
					if (moduleList != null)
					{
						IBuilderFixedAdapter fixedAdapter = ((IBuilderDeviceModuleElements)moduleDevice).CreateFixedAdapter(moduleList);
						IBuilderConnector3 connector = connectorManager.CreateConnector(hostPath, moduleDevice, interfaceName, fixedAdapter, names);
					}
				}
				else if (group.AdapterType == SlotType.Slot)
				{
					IBuilderConnector3 connector = null;
					for (int i = 0; i < group.Slots.Count; i++)
					{
						ushort slotNr = group.Slots[i];
						IBuilderSlotAdapter2 slotAdapter;
						if (moduleDevice is IBuilderDeviceModuleElements5)
						{
							slotAdapter = (moduleDevice as IBuilderDeviceModuleElements5).CreateSlotAdapter(1, true, slotNr) as IBuilderSlotAdapter2;
						}
						else
						{
							slotAdapter = moduleDevice.CreateSlotAdapter(1, true) as IBuilderSlotAdapter2;
						}
						SubslotListTSubslotItem slot = slotList.Find(x => x.SubslotNumber == slotNr);
						if (slot != null)
						{
							string slotName = TextFactory.CreateIOName(slot.TextId);
							slotAdapter.AddSlotName(slotName);
						}
						foreach (ModuleRef modRef in group.ModuleRefs)
						{
							if (modRef.usedInSlots.Contains(slotNr))
							{
								SubmoduleItemT subModule = gsd.GetSubmoduleItem(modRef.moduleItemTarget) as SubmoduleItemT;
								if (subModule != null)
								{
									IBuilderModule ownedModule = CreateGlobalSubmodule(subModule);
									IBuilderModuleList moduleList = Device.CreateModuleList(ownedModule);
									slotAdapter.SetModuleList(moduleList);
									break;
								}
							}
						}
						if (connector == null)
						{
							connector = connectorManager.CreateConnector(hostPath, moduleDevice, interfaceName, slotAdapter, names);
						}
						else
						{
							connector.AddAdapter(slotAdapter);
						}
					}
				}
				else if (group.AdapterType == SlotType.Auto)
				{
					IBuilderModuleList moduleList = null;
					for (int j = 0; j < group.Slots.Count; j++)
					{
						ushort slotNr = group.Slots[j];
						foreach (ModuleRef modRef in group.ModuleRefs)
						{
							IBuilderModule ownedModule = null;
							if (modRef.usedInSlots.Contains(slotNr))
							{
								SubmoduleItemT subModule = gsd.GetSubmoduleItem(modRef.moduleItemTarget) as SubmoduleItemT;
								if (subModule != null)
								{
									ownedModule = CreateGlobalSubmodule(subModule);
									if (moduleList == null)
									{
										moduleList = Device.CreateModuleList(ownedModule);
										break;
									}
									moduleList.AddModule(ownedModule);
									break;
								}
							}
						}
					}
					IBuilderVarAdapter varAdapter = ((IBuilderDeviceModuleElements)moduleDevice).CreateVarAdapter();
					varAdapter.SetMax(group.Slots.Count);
					if (varAdapter is IBuilderVarAdapter2 && moduleList != null)
					{
						((IBuilderVarAdapter2)varAdapter).SetModuleList(moduleList);
					}
					IBuilderConnector3 connector = connectorManager.CreateConnector(hostPath, moduleDevice, interfaceName, varAdapter, names);
				}
			}
		} // CreateModuleSubmoduleConnectors()

		#endregion

		///<summary>external converter factories, created on first use</summary>
		public IEnumerable<IConverterFactory> ExternalConverterFactories
		{
			// Created on the first read and returned from the cache afterwards.
			get
			{
				if (_externalConverterFactories == null)
				{
					_externalConverterFactories = APEnvironment.CreateConverterFactories();
				}
				return _externalConverterFactories;
			}
		}

        /// <summary>
        /// Returns the 16-byte MD5 hash as 32 uppercase hex characters, two per byte in order, so a
        /// first byte 0x0A starts the string with "0A".
        /// </summary>
        internal static string CreateMD5String(byte[] bytes)
        {
            MD5 md5 = MD5.Create();
            byte[] hashBytes = md5.ComputeHash(bytes);
            StringBuilder sb = new StringBuilder();

            foreach (byte hashByte in hashBytes)
            {
                sb.AppendFormat("{0:X2}", hashByte);
            } // foreach
            return sb.ToString();
        } // CreateMD5String()

        /// <summary> add c funciton for profisafe communication</summary>
        internal static void AddSafetyLibs(IBuilderConnector connector, bool bSafe, bool profisafeV26)
        {
            // The connector must implement IBuilderConnector2, or the cast throws; SafetySystemIO
            // is always added as a required library with version "*".
            IBuilderConnector2 connector2 = (IBuilderConnector2)connector;
            IBuilderExtendedDriverInfo3 info = connector2.SetExtendedDriverInfo(false) as IBuilderExtendedDriverInfo3;
            string company = "System";
            string name = "SafetySystemIO";

            IBuilderLib lib = info.AddRequiredLibEx(
                name,
                company,
                "*",
                string.Empty,
                string.Empty,
                name);

            // Safe connectors also require SafetyProfisafeHost, not loaded as a system library
            // where supported, and get a ProfisafeHostV26 or ProfisafeHost instance from it;
            // non-safe connectors get a NonSafeIO instance from SafetySystemIO.
            if (bSafe)
            {
                string hostName = "SafetyProfisafeHost";
                IBuilderLib hostLib = info.AddRequiredLibEx(
                    hostName,
                    company,
                    "*",
                    string.Empty,
                    string.Empty,
                    hostName);
                if (hostLib is IBuilderLib3)
                {
                    (hostLib as IBuilderLib3).LoadAsSystemLibrary(false);
                }
                string instance = "ProfisafeHost";
                if (profisafeV26)
                {
                    instance = "ProfisafeHostV26";
                }
                IBuilderFB masterType = hostLib.AddFBInstance(instance, "$(DeviceName)");
            }
            else
            {
				IBuilderFB masterType = lib.AddFBInstance("NonSafeIO", "$(DeviceName)");
            }
        }

		///<summary>identification of a generated logical device</summary>
		internal class DeviceID
		{
			/// <summary>
			/// id holds the generated label, type the LogicalDevice connector class and version the
			/// fixed version string set by CreateLogicalDevice.
			/// </summary>
			internal string id;
			internal string version;
			internal int type;
		}
	}
}
