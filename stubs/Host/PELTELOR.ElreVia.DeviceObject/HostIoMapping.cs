// Stands in for the host framework's I/O mapping of a channel: the IEC address and the variables mapped to it, kept in the channel's
// <Mapping> element. An automatic address is the first address of the channel's size in its area (%I for inputs, %Q for outputs);
// an element with no channel has an empty mapping with no address.
using System;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostIoMapping : IIoMapping
	{
		private readonly XElement _element;

		private readonly HostDataElement _dataElement;

		public HostIoMapping(XElement element, HostDataElement dataElement)
		{
			_element = element;
			_dataElement = dataElement;
		}

		public string IecAddress
		{
			get { return AutomaticIecAddress ? AutomaticAddress() : (string)_element.Attribute("IecAddress"); }
			set { _element.SetAttributeValue("IecAddress", value); }
		}

		public bool AutomaticIecAddress
		{
			get { return (bool?)_element.Attribute("AutomaticIecAddress") ?? true; }
			set { _element.SetAttributeValue("AutomaticIecAddress", value); }
		}

		public IVariableMappingCollection VariableMappings => new HostVariableMappingCollection(_element);

		private string AutomaticAddress()
		{
			if (_dataElement.ChannelType == ChannelType.None)
				return string.Empty;
			string stArea = _dataElement.ChannelType == ChannelType.Input ? "%I" : "%Q";
			switch (_dataElement.GetBitSize())
			{
				case 1:
					return stArea + "X0.0";
				case 8:
					return stArea + "B0";
				case 16:
					return stArea + "W0";
				case 32:
					return stArea + "D0";
				case 64:
					return stArea + "L0";
				default:
					return stArea + "B0";
			}
		}
	}
}
