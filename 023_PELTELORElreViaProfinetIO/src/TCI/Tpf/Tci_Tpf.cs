/*
 * Maps the TPF XML onto classes for XmlSerializer. The document nests subsystems, each with a
 * device list. Devices carry module lists and modules carry submodule lists. Every device, module
 * and submodule inherits a name, a selection flag and a parameter list from ItemT. Unlike the PID
 * root, this root's fields start as null, so the caller must create each part before filling it.
 */
using System;
using System.Xml.Serialization;
using PELTELOR.ElreVia.ProfinetIO.Tci.Pid;
using PELTELOR.ElreVia.ProfinetIO.Tci.Prim;

namespace PELTELOR.ElreVia.ProfinetIO.Tci.Tpf
{
	/// <summary>
	/// The tool parameter file (TPF) handed to a device tool: the calling environment and the
	/// devices, modules and submodules with their parameters.
	/// </summary>
	[XmlRoot(ElementName="InvocationInterface", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
	[XmlType(TypeName="InvocationInterface", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
	[Serializable]
	public class InvocationInterface
	{
		public DocumentInfoT DocumentInfo;
		public ConformanceClass ConformanceClass;
		public General General;
		public SubsystemList SubsystemList;
	}

	[XmlType(TypeName="General", Namespace="http://www.profibus.com/TCI/2006/03/TPF")]
	[Serializable]
	public class General
	{
		/// <summary>
		/// Fields without attributes become child elements named after the field, each holding a
		/// string.
		/// </summary>
		public string CurrentLanguage;
		public string SelectedEntryPoint;
		public string CommServer_ProgID;
		public string ProjectRelatedPath;
		public string PlcID;
		public string PlcName;
		public string DisplayNameES;
		public string SchemaPath;
	}

	[Serializable]
	public class SubsystemList
	{
		/// <summary>
		/// XmlElement on the collection writes its items as repeated SubsystemItem elements
		/// directly inside SubsystemList, with no wrapping element.
		/// </summary>
		[XmlElement(ElementName="SubsystemItem")]
		public TciCollection<SubsystemItemT> SubsystemItemCollection = new TciCollection<SubsystemItemT>();
	}

	[Serializable]
	public class SubsystemItemT : ObjectT
	{
		[XmlAttribute]
		public string ID;
		[XmlAttribute]
		public string Name;
		[XmlAttribute]
		public string BusCategory;
		public DeviceList DeviceList;
	}

	[Serializable]
	public class ItemT : ObjectT
	{
		[XmlAttribute]
		public string Name;
		/// <summary>
		/// Written as an XML boolean attribute; when the attribute is absent on reading, the field
		/// keeps its default of false.
		/// </summary>
		[XmlAttribute]
		public bool IsSelected;
		/// <summary>
		/// The list is written as a ParameterList element whose children are each named Parameter.
		/// </summary>
		[XmlArrayItem(ElementName="Parameter")]
		public ParameterList ParameterList;
	}

	[Serializable]
	public class DeviceItemT : ItemT
	{
		[XmlAttribute]
		public string DeviceReference;
		[XmlAttribute]
		public string DeviceCommReference;
		public ModuleList ModuleList;
	}

	[Serializable]
	public class ModuleItemT : ItemT
	{
		[XmlAttribute]
		public string ModuleReference;
		public SubmoduleList SubmoduleList;
	}

	[Serializable]
	public class SubmoduleItemT : ItemT
	{
		[XmlAttribute]
		public string SubmoduleReference;
	}

	[Serializable]
	public class ParameterList : TciCollection<ParameterT>
	{
	}

	[Serializable]
	public class DeviceList : TciCollection<DeviceItemT>
	{
	}

	[Serializable]
	public class ModuleList : TciCollection<ModuleItemT>
	{
	}

	[Serializable]
	public class SubmoduleList : TciCollection<SubmoduleItemT>
	{
	}
}
