// Stands in for the host framework's native device description converter: a device description XML file is one description, given on
// as it is; a file that is no XML or has no <Device> element is refused with a message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostNativeDeviceDescriptionConverter : IDeviceDescriptionConverter, IDeviceDescriptionConverterMessages
	{
		private XDocument _description;

		public List<ConverterMessage> Messages { get; } = new List<ConverterMessage>();

		public bool Import(Stream stream, string stStreamName)
		{
			try
			{
				_description = XDocument.Load(stream);
			}
			catch (XmlException ex)
			{
				Messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.FATALERROR, ex.Message, stStreamName));
				return false;
			}
			if (!_description.Descendants().Any(e => e.Name.LocalName == "Device"))
			{
				Messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.FATALERROR, "The file holds no device description.", stStreamName));
				_description = null;
			}
			return _description != null;
		}

		public int DeviceDescriptionCount => _description == null ? 0 : 1;

		public string GetDeviceDescription(int nIndex, Stream stream)
		{
			_description.Save(stream);
			return HostDeviceXml.Text(_description.Descendants().FirstOrDefault(e => e.Name.LocalName == "DeviceInfo")?.Elements().FirstOrDefault(e => e.Name.LocalName == "Name"));
		}

		public void CleanUp()
		{
			_description = null;
		}
	}
}
