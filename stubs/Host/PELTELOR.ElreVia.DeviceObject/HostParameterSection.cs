// Stands in for the host framework's parameter section: a <ParameterSection> element that groups parameters and sub-sections.
using System;
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostParameterSection : IParameterSection3
	{
		public HostParameterSection(XElement element)
		{
			Element = element;
		}

		public XElement Element { get; }

		public string Name => HostDeviceXml.Text(HostDeviceXml.Child(Element, "Name"));

		public string Description => HostDeviceXml.Text(HostDeviceXml.Child(Element, "Description")) ?? string.Empty;

		public void SetDescription(IStringRef description)
		{
			Element.SetElementValue("Description", (description as HostStringRef)?.Default);
		}

		public void SetName(IStringRef name)
		{
			Element.SetElementValue("Name", (name as HostStringRef)?.Default);
		}

		public IParameterSection Section => Element.Parent != null && Element.Parent.Name.LocalName == "ParameterSection" ? HostDeviceXml.Wrapper(Element.Parent, x => new HostParameterSection(x)) : null;

		public IParameterSection2[] SubSections => HostDeviceXml.Children(Element, "ParameterSection").Select(e => (IParameterSection2)HostDeviceXml.Wrapper(e, x => new HostParameterSection(x))).ToArray();

		public IParameterSection2 AddSubSection(IStringRef name, IStringRef description, int nInsertPosition)
		{
			return Add(Element, name, description, nInsertPosition);
		}

		internal static IParameterSection2 Add(XElement parent, IStringRef name, IStringRef description, int nInsertPosition)
		{
			XElement section = new XElement("ParameterSection", new XElement("Name", (name as HostStringRef)?.Default),
				new XElement("Description", (description as HostStringRef)?.Default));
			XElement[] sections = HostDeviceXml.Children(parent, "ParameterSection").ToArray();
			if (nInsertPosition >= 0 && nInsertPosition < sections.Length)
				sections[nInsertPosition].AddBeforeSelf(section);
			else
				parent.Add(section);
			return HostDeviceXml.Wrapper(section, x => new HostParameterSection(x));
		}
	}
}
