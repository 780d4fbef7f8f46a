/*
 * Maps the PID XML document onto classes for XmlSerializer. The root holds document info,
 * conformance class, a General element and entry points, each in the PID namespace. The root's
 * fields start as new objects, so a fresh instance serializes with all four elements present.
 */
using System;
using System.Xml.Serialization;
using PELTELOR.ElreVia.ProfinetIO.Tci.Prim;

namespace PELTELOR.ElreVia.ProfinetIO.Tci.Pid
{
	/// <summary>
	/// The program interface description (PID file) of a device tool: its vendor, the interface
	/// version and the entry points it offers.
	/// </summary>
	[XmlRoot(ElementName="ProgramInterface", Namespace="http://www.profibus.com/TCI/2006/03/PID")]
	[XmlType(TypeName="ProgramInterface", Namespace="http://www.profibus.com/TCI/2006/03/PID")]
	[Serializable]
	public class ProgramInterface
	{
		[XmlElement(ElementName="DocumentInfo")]
		public DocumentInfoT DocumentInfo = new DocumentInfoT();

		[XmlElement(ElementName="ConformanceClass")]
		public ConformanceClass ConformanceClass = new ConformanceClass();

		[XmlElement(ElementName="General")]
		public ToolGeneral General = new ToolGeneral();

		[XmlElement(ElementName="EntryPoints")]
		public EntryPoints EntryPoints = new EntryPoints();
	}

	/// <summary>
	/// The XML type is named General in the PID namespace while the class is ToolGeneral; the TPF
	/// file has a separate General class.
	/// </summary>
	[XmlType(TypeName="General", Namespace="http://www.profibus.com/TCI/2006/03/PID")]
	[Serializable]
	public class ToolGeneral
	{
		[XmlAttribute(AttributeName="VendorName")]
		public string VendorName;
	}

	[Serializable]
	public class EntryPointCollection : TciCollection<EntryPoint>
	{
	}

	[Serializable]
	public class InfoTextCollection : TciCollection<InfoText>
	{
	}
}
