// Stands in for the host framework's EtherCAT ESI converter: it gives one description of an EtherCAT slave (type 65) for each <Device> of
// the EtherCATInfo file: id the vendor id and product code in hex ("2_044C2C52", as 020's bus scan names a slave), version the revision
// number, name from the device's <Name>, vendor from <Vendor><Name>, order number the <Type> text. Its child connector 65 holds the station
// alias (6), the number of startup parameters (16#1FFF), and the revision (10) with its check rule (9, exact). The device's ESI element
// (mailbox, object dictionary) is kept as a custom item <EtherCATInfo>, where 020 reads the object directory, with the local type in which
// 020 keeps startup parameters. A file that is no EtherCATInfo, names no vendor or lists no device is refused.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostEthercatEsiConverter : IDeviceDescriptionConverter, IDeviceDescriptionConverterMessages
	{
		private readonly List<XDocument> _descriptions = new List<XDocument>();

		public List<ConverterMessage> Messages { get; } = new List<ConverterMessage>();

		public bool Import(Stream stream, string stStreamName)
		{
			_descriptions.Clear();
			Messages.Clear();
			XElement root;
			try
			{
				root = XDocument.Load(stream).Root;
			}
			catch (System.Xml.XmlException e)
			{
				Messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.FATALERROR, e.Message, stStreamName));
				return false;
			}
			XElement vendor = Child(root, "Vendor");
			List<XElement> devices = root.Name.LocalName == "EtherCATInfo" ? root.Descendants().Where(e => e.Name.LocalName == "Device" && Child(e, "Type") != null).ToList() : new List<XElement>();
			if (vendor == null || devices.Count == 0)
			{
				Messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.FATALERROR, "The file is no EtherCAT slave information: it names no vendor or lists no device.", stStreamName));
				return false;
			}
			foreach (XElement device in devices)
			{
				XElement type = Child(device, "Type");
				uint uiRevision = EsiNumber((string)type.Attribute("RevisionNo"));
				XElement name = device.Elements().Where(e => e.Name.LocalName == "Name").OrderBy(e => (string)e.Attribute("LcId") == "1033" ? 0 : 1).FirstOrDefault();
				XElement sdoEntry = new XElement("StructType", new XAttribute("name", "SDOEntry"), "Index SubIndex Size Value Line JumpToLine AbortIfError Transition Complete".Split(' ')
					.Select(c => new XElement("Component", new XAttribute("identifier", c), new XAttribute("type", "std:STRING"))));
				_descriptions.Add(new XDocument(new XElement("DeviceDescription", new XElement("Types", new XAttribute("namespace", "localTypes"), sdoEntry),
					new XElement("Device",
						new XElement("DeviceIdentification", new XElement("Type", 65),
							new XElement("Id", EsiNumber((string)Child(vendor, "Id")).ToString("X") + "_" + EsiNumber((string)type.Attribute("ProductCode")).ToString("X8")),
							new XElement("Version", "Revision=16#" + uiRevision.ToString("X8"))),
						new XElement("DeviceInfo", new XElement("Name", (string)name ?? type.Value), new XElement("Vendor", (string)Child(vendor, "Name") ?? string.Empty),
							new XElement("OrderNumber", type.Value)),
						new XElement("Connector", new XAttribute("moduleType", 65), new XAttribute("interface", "Common.EtherCAT"), new XAttribute("role", "child"),
							new XAttribute("connectorId", 1), new XAttribute("hostpath", -1), new XElement("HostParameterSet", Parameter(6, "WORD", "0", "Station alias"),
								Parameter(0x1FFF, "UDINT", "0", "Startup parameters"), Parameter(9, "BYTE", "0", "Check revision"), Parameter(10, "UDINT", "16#" + uiRevision.ToString("X8"), "Revision"))),
						new XElement("Custom", new XElement("EtherCATInfo", new XElement(vendor), new XElement(device)))))));
			}
			return true;
		}

		private static XElement Child(XElement element, string stName)
		{
			return element?.Elements().FirstOrDefault(e => e.Name.LocalName == stName);
		}

		/// <summary>
		/// ESI numbers are decimal or hex with the prefix "#x".
		/// </summary>
		private static uint EsiNumber(string stValue)
		{
			stValue = (stValue ?? string.Empty).Trim();
			uint value;
			if (stValue.StartsWith("#x", StringComparison.OrdinalIgnoreCase))
				uint.TryParse(stValue.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
			else
				uint.TryParse(stValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			return value;
		}

		private static XElement Parameter(long lId, string stType, string stDefault, string stName)
		{
			return new XElement("Parameter", new XAttribute("ParameterId", lId), new XAttribute("type", "std:" + stType),
				new XElement("Attributes", new XAttribute("channel", "none")), new XElement("Default", stDefault), new XElement("Name", stName));
		}

		public int DeviceDescriptionCount => _descriptions.Count;

		public string GetDeviceDescription(int nIndex, Stream stream)
		{
			if (nIndex < 0 || nIndex >= DeviceDescriptionCount)
				throw new ArgumentOutOfRangeException("nIndex", nIndex, "Index out of range");
			_descriptions[nIndex].Save(stream);
			return _descriptions[nIndex].Root.Element("Device").Element("DeviceInfo").Element("Name").Value;
		}

		public void CleanUp()
		{
		}
	}
}
