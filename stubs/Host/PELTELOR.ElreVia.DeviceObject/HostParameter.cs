// Stands in for the host framework's device parameter: a <Parameter> element of a parameter set, with its id, type and attributes
// (channel, download, online and offline access, diag).
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostParameter : HostDataElement, IParameter21, IParameter20, IParameter6, IParameter4
	{
		public HostParameter(XElement element) : base(element)
		{
		}

		public long Id => (long)Element.Attribute("ParameterId");

		public override string Identifier => HostDeviceXml.Text(HostDeviceXml.Child(Element, "Name")) ?? Id.ToString(CultureInfo.InvariantCulture);

		public string ParamType => (string)Element.Attribute("type");

		public string IecType => BaseType;

		public string GetTypeString()
		{
			return ParamType;
		}

		private string Attribute(string stName)
		{
			return (string)HostDeviceXml.Child(Element, "Attributes")?.Attribute(stName);
		}

		public bool Download => Attribute("download") != "false";

		public void SetDownload(bool bDownload)
		{
			if (HostDeviceXml.Child(Element, "Attributes") == null)
				Element.AddFirst(new XElement("Attributes"));
			HostDeviceXml.Child(Element, "Attributes").SetAttributeValue("download", bDownload ? "true" : "false");
		}

		public DiagType DiagType
		{
			get
			{
				DiagType diag;
				return Enum.TryParse(Attribute("diag"), true, out diag) ? diag : DiagType.None;
			}
		}

		public bool DisableMapping => Attribute("disableMapping") == "true";

		public bool LogicalParameter => string.Equals(Attribute("logical"), "true", StringComparison.OrdinalIgnoreCase);

		public bool BidirectionalOutput
		{
			get { return Attribute("bidirectionaloutput") == "true"; }
			set { Element.SetAttributeValue("bidirectionaloutput", value ? "true" : null); }
		}

		public void SetUnit(IStringRef unit)
		{
			Element.SetElementValue("Unit", (unit as HostStringRef)?.Default);
		}

		public IParameterSection2 Section => Element.Parent != null && Element.Parent.Name.LocalName == "ParameterSection" ? HostDeviceXml.Wrapper(Element.Parent, x => new HostParameterSection(x)) : null;

		IParameterSection IParameter.Section => Section;

		/// <summary>
		/// The connector whose parameter set holds the parameter; null for a device parameter.
		/// </summary>
		public IConnector GetAssociatedConnector
		{
			get
			{
				XElement connector = Element.Ancestors().FirstOrDefault(e => e.Name.LocalName == "Connector");
				return connector != null ? HostDeviceXml.Wrapper(connector, x => new HostConnector(x, null)) : null;
			}
		}

		public void SetParameterId(long lId)
		{
			Element.SetAttributeValue("ParameterId", lId);
		}

		/// <summary>
		/// The parameter goes to the end of the section, or of its parameter set when the section is null.
		/// </summary>
		public void MoveToSection(IParameterSection section)
		{
			XElement set = Element.Ancestors().First(e => e.Name.LocalName.EndsWith("ParameterSet", StringComparison.Ordinal));
			Element.Remove();
			(section is HostParameterSection ? ((HostParameterSection)section).Element : set).Add(Element);
		}
	}
}
