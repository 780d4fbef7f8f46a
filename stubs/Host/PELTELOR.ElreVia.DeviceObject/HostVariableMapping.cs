// Stands in for the host framework's variable mapping: a variable mapped to a channel, kept in a <VariableMapping> element.
using System;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostVariableMapping : IVariableMapping3
	{
		private readonly XElement _element;

		public HostVariableMapping(XElement element)
		{
			_element = element;
		}

		public string Variable
		{
			get { return (string)_element.Attribute("Variable"); }
			set { _element.SetAttributeValue("Variable", value); }
		}

		public bool CreateVariable
		{
			get { return (bool?)_element.Attribute("CreateVariable") ?? false; }
			set { _element.SetAttributeValue("CreateVariable", value); }
		}

		public long Id => (long?)_element.Attribute("Id") ?? 0;

		public string DefaultVariable
		{
			get { return (string)_element.Attribute("DefaultVariable"); }
			set { _element.SetAttributeValue("DefaultVariable", value); }
		}

		public string IoChannelFBInstance
		{
			get { return (string)_element.Attribute("IoChannelFBInstance"); }
			set { _element.SetAttributeValue("IoChannelFBInstance", value); }
		}
	}
}
