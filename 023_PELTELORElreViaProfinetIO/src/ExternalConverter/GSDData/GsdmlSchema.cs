/*
 * Object model that XmlSerializer binds a GSDML device description to. Load deserializes the whole
 * document. The helper methods then search the ApplicationProcess lists by ID and resolve text IDs
 * to primary-language strings. Fields map to XML attributes or child elements by name.
 * XmlArrayItem marks a wrapper element holding repeated children, and XmlElement marks children
 * that repeat without a wrapper. A missing attribute or element leaves the field at its default,
 * so callers must handle null arrays and zero numbers.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML_Schema
{
	/// <summary>
	/// The namespace of the GSDML device profile's elements.
	/// </summary>
	internal static class GsdmlNamespace
	{
		/// <summary>
		/// Every XmlRoot and XmlType in this file uses this constant. Elements in any other
		/// namespace are not bound and leave their fields null.
		/// </summary>
		internal const string Uri = "http://www.profibus.com/GSDML/2003/11/DeviceProfile";
	}

	/// <summary>
	/// The GSDML file as read by the XmlSerializer: its profile body with the device access
	/// points, modules and submodules.
	/// </summary>
	[XmlRoot(ElementName="ISO15745Profile", Namespace=GsdmlNamespace.Uri)]
	[XmlType(Namespace=GsdmlNamespace.Uri)]
	[Serializable]
	public class ISO15745Profile
	{
		/// <summary>
		/// Stays null when the element is missing. The lookup helpers below assume it and its
		/// ApplicationProcess are present.
		/// </summary>
		public ProfileBodyT ProfileBody;

		/// <summary>Reads a GSDML file.</summary>
		public static ISO15745Profile Load(Stream stream)
		{
			// A new serializer is built on every call. Malformed XML or a wrong root element makes
			// XmlSerializer throw InvalidOperationException. The stream is not closed here, so the
			// caller keeps ownership of it.
			return (ISO15745Profile)new XmlSerializer(typeof(ISO15745Profile)).Deserialize(stream);
		}

		/// <summary>The submodule (plain or port) of the submodule list with the given ID, or null.</summary>
		public SubmoduleItemBaseT GetSubmoduleItem(string id)
		{
			// Only the list itself may be absent. A missing ProfileBody or ApplicationProcess
			// throws NullReferenceException at this point.
			SubmoduleItemBaseT[] list = ProfileBody.ApplicationProcess.SubmoduleList;
			// Array.Find returns the first item with an ordinal, case-sensitive ID match, so with
			// duplicate IDs the earlier one wins. It returns null when nothing matches.
			return list == null ? null : Array.Find(list, x => x.ID == id);
		}

		/// <summary>The module of the module list with the given ID, or null.</summary>
		public ModuleItemT GetModuleItem(string id)
		{
			ModuleItemT[] list = ProfileBody.ApplicationProcess.ModuleList;
			return list == null ? null : Array.Find(list, x => x.ID == id);
		}

		/// <summary>The category with the given ID, or null.</summary>
		public object GetCategoryItem(string id)
		{
			CategoryItemT[] list = ProfileBody.ApplicationProcess.CategoryList;
			return list == null ? null : Array.Find(list, x => x.ID == id);
		}

		/// <summary>The text of the primary language with the given text ID, or the ID itself.</summary>
		public string GetExternalText(string textId)
		{
			ExternalTextListT texts = ProfileBody.ApplicationProcess.ExternalTextList;
			// Only the primary language is searched; the additional Language entries are never
			// consulted here.
			if (texts != null && texts.PrimaryLanguage != null && texts.PrimaryLanguage.Text != null)
			{
				TextT text = Array.Find(texts.PrimaryLanguage.Text, x => x.TextId == textId);
				if (text != null)
				{
					return text.Value;
				}
			}
			// Falls back to the ID itself, e.g. an ID "T1" with no matching entry returns "T1". So
			// a non-null ID never yields null.
			return textId;
		}
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class ProfileBodyT
	{
		public DeviceIdentityT DeviceIdentity;
		public DeviceFunctionT DeviceFunction;
		public ApplicationProcessT ApplicationProcess;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class DeviceIdentityT
	{
		[XmlAttribute] public string VendorID;
		[XmlAttribute] public string DeviceID;
		public TextRefT InfoText;
		public TokenValueT VendorName;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class DeviceFunctionT
	{
		public FamilyT Family;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class FamilyT
	{
		/// <summary>
		/// XmlSerializer throws when the text is not one of the XmlEnum names of FamilyEnumT.
		/// </summary>
		[XmlAttribute] public FamilyEnumT MainFamily;
		[XmlAttribute] public string ProductFamily;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class ApplicationProcessT
	{
		/// <summary>
		/// Read from a DeviceAccessPointList wrapper holding DeviceAccessPointItem children. A
		/// missing wrapper leaves the field null, while an empty one gives an empty array.
		/// </summary>
		[XmlArrayItem("DeviceAccessPointItem")] public DeviceAccessPointItemT[] DeviceAccessPointList;
		[XmlArrayItem("ModuleItem")] public ModuleItemT[] ModuleList;
		/// <summary>
		/// Two element names fill one base-typed array, and the element name decides the runtime
		/// type. Callers tell the two kinds apart by type tests.
		/// </summary>
		[XmlArrayItem("SubmoduleItem", typeof(SubmoduleItemT)), XmlArrayItem("PortSubmoduleItem", typeof(PortSubmoduleItemT))]
		public SubmoduleItemBaseT[] SubmoduleList;
		[XmlArrayItem("CategoryItem")] public CategoryItemT[] CategoryList;
		[XmlArrayItem("GraphicItem")] public GraphicItemT[] GraphicsList;
		public ExternalTextListT ExternalTextList;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class ExternalTextListT
	{
		public LanguageT PrimaryLanguage;
		/// <summary>
		/// Language elements repeat directly under the list, with no wrapper element.
		/// </summary>
		[XmlElement("Language")] public LanguageT[] Language;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class LanguageT
	{
		/// <summary>
		/// Binds the standard xml:lang attribute, which lives in the XML namespace rather than the
		/// GSDML one.
		/// </summary>
		[XmlAttribute("lang", Namespace="http://www.w3.org/XML/1998/namespace")] public string Lang;
		[XmlElement("Text")] public TextT[] Text;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class TextT
	{
		[XmlAttribute] public string TextId;
		[XmlAttribute] public string Value;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class TextRefT
	{
		[XmlAttribute] public string TextId;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class TokenValueT
	{
		[XmlAttribute] public string Value;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class GraphicItemT
	{
		[XmlAttribute] public string ID;
		[XmlAttribute] public string GraphicFile;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class GraphicItemRefT
	{
		[XmlAttribute] public string Type;
		[XmlAttribute] public string GraphicItemTarget;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class CategoryItemT
	{
		[XmlAttribute] public string ID;
		[XmlAttribute] public string TextId;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class ModuleInfoT
	{
		/// <summary>
		/// Holds a category ID that GetCategoryItem can resolve.
		/// </summary>
		[XmlAttribute] public string CategoryRef;
		[XmlAttribute] public string SubCategory1Ref;
		/// <summary>
		/// Only a text ID; GetExternalText turns it into the displayed string.
		/// </summary>
		public TextRefT Name;
		public TextRefT InfoText;
		public TokenValueT VendorName;
		public TokenValueT OrderNumber;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class SlotListTSlotItem
	{
		[XmlAttribute] public ushort SlotNumber;
		[XmlAttribute] public string TextId;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class SubslotListTSubslotItem
	{
		[XmlAttribute] public ushort SubslotNumber;
		[XmlAttribute] public string TextId;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class ModuleItemRefT
	{
		[XmlAttribute] public string ModuleItemTarget;
		/// <summary>
		/// Slot lists stay as raw strings and are not parsed anywhere in this model.
		/// </summary>
		[XmlAttribute] public string AllowedInSlots;
		[XmlAttribute] public string UsedInSlots;
		[XmlAttribute] public string FixedInSlots;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class UseableSubmodulesTSubmoduleItemRef
	{
		[XmlAttribute] public string SubmoduleItemTarget;
		[XmlAttribute] public string AllowedInSubslots;
		[XmlAttribute] public string UsedInSubslots;
		[XmlAttribute] public string FixedInSubslots;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class SystemDefinedSubmoduleListT
	{
		public InterfaceSubmoduleItemT InterfaceSubmoduleItem;
		/// <summary>
		/// Ports repeat without a wrapper and always deserialize as BuiltInPortSubmoduleItemT.
		/// GetModuleConfig turns each one into a submodule.
		/// </summary>
		[XmlElement("PortSubmoduleItem")] public BuiltInPortSubmoduleItemT[] PortSubmoduleItem;
	}

	/// <summary>A module, or the device access point, with its submodules and subslots.</summary>
	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class ModuleItemT
	{
		[XmlAttribute] public string ID;
		/// <summary>
		/// Kept as text; ValueFactory converts it with Primitives.ReadIdentNr.
		/// </summary>
		[XmlAttribute] public string ModuleIdentNumber;
		[XmlAttribute] public string PhysicalSubslots;
		[XmlAttribute] public string RequiredSchemaVersion;
		public ModuleInfoT ModuleInfo;
		[XmlArrayItem("SubslotItem")] public SubslotListTSubslotItem[] SubslotList;
		/// <summary>
		/// RecordDataFactory assigns every entry of this list to subslot 1.
		/// </summary>
		[XmlArrayItem("VirtualSubmoduleItem")] public SubmoduleItemT[] VirtualSubmoduleList;
		public SystemDefinedSubmoduleListT SystemDefinedSubmoduleList;
		[XmlArrayItem("SubmoduleItemRef")] public UseableSubmodulesTSubmoduleItemRef[] UseableSubmodules;
		[XmlArrayItem("GraphicItemRef")] public GraphicItemRefT[] Graphics;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class DeviceAccessPointItemT : ModuleItemT
	{
		[XmlAttribute] public string PhysicalSlots;
		[XmlAttribute] public string FixedInSlots;
		[XmlAttribute] public string DNS_CompatibleName;
		/// <summary>
		/// Kept as text; ValueFactory substitutes "0" when it is absent.
		/// </summary>
		[XmlAttribute] public string MinDeviceInterval;
		[XmlArrayItem("ModuleItemRef")] public ModuleItemRefT[] UseableModules;
		[XmlArrayItem("SlotItem")] public SlotListTSlotItem[] SlotList;
		public SystemRedundancyT SystemRedundancy;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class SystemRedundancyT
	{
		[XmlAttribute] public string DeviceType;
		[XmlAttribute] public ushort MaxSwitchOverTime;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class SubmoduleItemBaseT
	{
		[XmlAttribute] public string ID;
		[XmlAttribute] public string SubmoduleIdentNumber;
		/// <summary>
		/// A missing attribute leaves 0.
		/// </summary>
		[XmlAttribute] public uint API;
		public SubmoduleItemBaseTIOData IOData;
		public RecordDataListT RecordDataList;
		public ModuleInfoT ModuleInfo;
		[XmlArrayItem("GraphicItemRef")] public GraphicItemRefT[] Graphics;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class SubmoduleItemT : SubmoduleItemBaseT
	{
		[XmlAttribute] public string RequiredSchemaVersion;
		[XmlAttribute] public string FixedInSubslots;
		/// <summary>
		/// A missing attribute reads as false.
		/// </summary>
		[XmlAttribute] public bool PROFIsafeSupported;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class PortSubmoduleItemT : SubmoduleItemBaseT
	{
		/// <summary>
		/// Used directly as the submodule's subslot by RecordDataFactory.
		/// </summary>
		[XmlAttribute] public ushort SubslotNumber;
		[XmlAttribute] public string TextId;
		[XmlAttribute] public string MAUTypes;
	}

	/// <summary>A port submodule that the device access point holds itself.</summary>
	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class BuiltInPortSubmoduleItemT : PortSubmoduleItemT
	{
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class InterfaceSubmoduleItemT : SubmoduleItemBaseT
	{
		[XmlAttribute] public ushort SubslotNumber;
		[XmlAttribute] public string TextId;
		/// <summary>
		/// Kept as the raw attribute text and passed on unchanged, or as an empty string when
		/// absent.
		/// </summary>
		[XmlAttribute] public string SupportedRT_Classes;
		public RT_Class3PropertiesT RT_Class3Properties;
		public TimingPropertiesT TimingProperties;
		/// <summary>
		/// The same type serves two elements; the field name selects which element fills it.
		/// </summary>
		public TimingPropertiesT RT_Class3TimingProperties;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class RT_Class3PropertiesT
	{
		[XmlAttribute] public ushort MaxBridgeDelay;
		[XmlAttribute] public ushort MaxNumberIR_FrameData;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class TimingPropertiesT
	{
		[XmlAttribute] public string SendClock;
		[XmlAttribute] public string ReductionRatio;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class SubmoduleItemBaseTIOData
	{
		[XmlAttribute] public uint F_IO_StructureDescCRC;
		[XmlAttribute] public byte F_IO_StructureDescVersion;
		public IODataT Input;
		public IODataT Output;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class IODataT
	{
		[XmlAttribute] public string Consistency;
		/// <summary>
		/// ValueFactory sums the lengths of these items to get the input or output length of a
		/// submodule.
		/// </summary>
		[XmlElement("DataItem")] public IODataTDataItem[] DataItem;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class IODataTDataItem
	{
		/// <summary>
		/// These names are matched literally, since DataItemTypeEnumT has no XmlEnum attributes.
		/// Any other text makes deserialization throw.
		/// </summary>
		[XmlAttribute] public DataItemTypeEnumT DataType;
		[XmlAttribute] public string TextId;
		[XmlAttribute] public ushort Length;
		[XmlAttribute] public bool UseAsBits;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public enum DataItemTypeEnumT
	{
		Integer8, Integer16, Integer32, Integer64,
		Unsigned8, Unsigned16, Unsigned32, Unsigned64,
		Float32, Float64, Boolean,
		OctetString, VisibleString,
		F_MessageTrailer4Byte, F_MessageTrailer5Byte
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class RecordDataListT
	{
		[XmlElement("ParameterRecordDataItem")] public ParameterRecordDataItemT[] ParameterRecordDataItem;
		/// <summary>
		/// Its presence is what marks a submodule as having a safety record in
		/// RecordDataFactory.GetSubmodule.
		/// </summary>
		public F_ParameterRecordDataT F_ParameterRecordDataItem;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class ParameterRecordDataItemT
	{
		[XmlAttribute] public uint Index;
		/// <summary>
		/// Signed as read, then cast to uint and used as the size of the record buffer in
		/// CreateSubmodule.
		/// </summary>
		[XmlAttribute] public int Length;
		public TextRefT Name;
		[XmlElement("Const")] public ConstT[] Const;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class ConstT
	{
		/// <summary>
		/// Position in the record buffer where this constant's bytes start.
		/// </summary>
		[XmlAttribute] public int ByteOffset;
		[XmlAttribute] public string Data;
	}

	/// <summary>The F-parameters of a safety submodule; each element gives its default value.</summary>
	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class F_ParameterRecordDataT
	{
		[XmlAttribute] public uint Index;
		[XmlAttribute] public uint F_ParamDescCRC;
		/// <summary>
		/// ValueFactory.CreateFParameter reads these fields by reflection and uses each field name
		/// as the element name. Renaming a field therefore changes the output.
		/// </summary>
		public FParameterValueT F_Check_iPar;
		public FParameterValueT F_SIL;
		public FParameterValueT F_CRC_Length;
		public FParameterValueT F_CRC_Seed;
		public FParameterValueT F_Passivation;
		public FParameterValueT F_Block_ID;
		public FParameterValueT F_Par_Version;
		public FParameterValueT F_Source_Add;
		public FParameterValueT F_Dest_Add;
		public FParameterValueT F_WD_Time;
		public FParameterValueT F_WD_Time_2;
		public FParameterValueT F_iPar_CRC;
		public FParameterValueT F_Par_CRC;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public class FParameterValueT
	{
		/// <summary>
		/// Passed on unchanged as the element value. A missing or empty value leaves the parameter
		/// out.
		/// </summary>
		[XmlAttribute] public string DefaultValue;
		[XmlAttribute] public string AllowedValues;
		/// <summary>
		/// These initializers make missing attributes read as true, because XmlSerializer only
		/// overwrites attributes that are present.
		/// </summary>
		[XmlAttribute] public bool Visible = true;
		[XmlAttribute] public bool Changeable = true;
	}

	[XmlType(Namespace=GsdmlNamespace.Uri)]
	public enum FamilyEnumT
	{
		/// <summary>
		/// XmlEnum maps file text with spaces or slashes onto identifiers, e.g. "Switching Devices"
		/// becomes SwitchingDevices and "NC/RC" becomes NCRC.
		/// </summary>
		[XmlEnum("General")]
		General,
		[XmlEnum("Drives")]
		Drives,
		[XmlEnum("Switching Devices")]
		SwitchingDevices,
		[XmlEnum("I/O")]
		IO,
		[XmlEnum("Valves")]
		Valves,
		[XmlEnum("Controllers")]
		Controllers,
		[XmlEnum("HMI")]
		HMI,
		[XmlEnum("Encoders")]
		Encoders,
		[XmlEnum("NC/RC")]
		NCRC,
		[XmlEnum("Gateway")]
		Gateway,
		[XmlEnum("PLCs")]
		PLCs,
		[XmlEnum("Ident Systems")]
		IdentSystems,
		[XmlEnum("PA Profiles")]
		PAProfiles,
		[XmlEnum("Network Components")]
		NetworkComponents,
		[XmlEnum("Sensors")]
		Sensors
	}
}
