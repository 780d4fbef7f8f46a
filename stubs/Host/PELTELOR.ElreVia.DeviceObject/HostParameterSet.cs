// Stands in for the host framework's parameter set of a device or connector: the parameters of its <HostParameterSet> or
// <DeviceParameterSet> element, in its sections too; the set is its own string table.
using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostParameterSet : IParameterSet6, IParameterSet4, IStringTable
	{
		public HostParameterSet(XElement element)
		{
			Element = element;
		}

		public XElement Element { get; }

		private HostParameter[] Parameters =>
			Element.Descendants().Where(e => e.Name.LocalName == "Parameter" && !e.Ancestors().Any(a => a.Name.LocalName == "Parameter")).Select(e => HostDeviceXml.Wrapper(e, x => new HostParameter(x))).ToArray();

		public int Count => Parameters.Length;

		public IParameter this[int nIndex] => Parameters[nIndex];

		public bool Contains(long lId)
		{
			return Parameters.Any(p => p.Id == lId);
		}

		public IParameter10 GetParameter(long lId)
		{
			return Parameters.FirstOrDefault(p => p.Id == lId);
		}

		IParameter IParameterSet.GetParameter(long lId)
		{
			return GetParameter(lId);
		}

		public void RemoveParameter(long lId)
		{
			foreach (HostParameter parameter in Parameters.Where(p => p.Id == lId))
				parameter.Element.Remove();
		}

		public IParameter AddParameter(long lId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType)
		{
			return AddParameter(lId, new HostStringRef(null, null, stName), null, onlineAccess, offlineAccess, channelType, stType, (IParameterSection2)null);
		}

		public IParameter AddParameter(long lId, IStringRef name, IStringRef description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType, IParameterSection section)
		{
			return AddParameter(lId, name, description, onlineAccess, offlineAccess, channelType, stType, section as IParameterSection2);
		}

		/// <summary>
		/// A parameter of a structured or array type of the description gets its sub-elements.
		/// </summary>
		public IParameter10 AddParameter(long lId, IStringRef name, IStringRef description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType, IParameterSection2 section)
		{
			XElement parameter = new XElement("Parameter", new XAttribute("ParameterId", lId), new XAttribute("type", stType ?? string.Empty),
				new XElement("Attributes", new XAttribute("channel", channelType.ToString().ToLowerInvariant()),
					new XAttribute("onlineaccess", onlineAccess.ToString().ToLowerInvariant()), new XAttribute("offlineaccess", offlineAccess.ToString().ToLowerInvariant())),
				new XElement("Name", (name as HostStringRef)?.Default), new XElement("Description", (description as HostStringRef)?.Default));
			(section is HostParameterSection ? ((HostParameterSection)section).Element : Element).Add(parameter);
			HostDeviceXml.Expand(parameter);
			return HostDeviceXml.Wrapper(parameter, x => new HostParameter(x));
		}

		public IStringTable StringTable => this;

		public IStringRef CreateStringRef(string stNamespace, string stIdentifier, string stDefault)
		{
			return new HostStringRef(stNamespace, stIdentifier, stDefault);
		}

		public IParameterSection2[] GetTopLevelSections()
		{
			return HostDeviceXml.Children(Element, "ParameterSection").Select(e => (IParameterSection2)HostDeviceXml.Wrapper(e, x => new HostParameterSection(x))).ToArray();
		}

		public IParameterSection2 AddParameterSection(IStringRef name, IStringRef description, int nInsertPosition)
		{
			return HostParameterSection.Add(Element, name, description, nInsertPosition);
		}

		public bool AlwaysMapping
		{
			get { return (bool?)Element.Attribute("alwaysmapping") ?? false; }
			set { Element.SetAttributeValue("alwaysmapping", value); }
		}

		/// <summary>
		/// The stand-in writes each change at once: an update needs no bracket.
		/// </summary>
		public void BeginUpdate()
		{
		}

		public void EndUpdate()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return Parameters.GetEnumerator();
		}
	}
}
