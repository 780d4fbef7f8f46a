// Stands in for the host framework's CANopen EDS converter: it reads the EDS with the host's EDS reader and gives one description of a
// CANopen remote device (type 18): id the vendor and product numbers in hex ("1A_2B", as the CANopen bus scan names a device), version
// the revision number, name and vendor from [DeviceInfo], one child connector with the node id, and the EDS as its additional file (a copy
// kept in $TMPDIR/CANopenEds, as the file handed in may be deleted after the import). A file without vendor and product number is refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.CANopenDeviceDescriptionConverter
{
	public class HostCANopenEdsConverter : IDeviceDescriptionConverter, IDeviceDescriptionConverterMessages
	{
		private XDocument _description;

		private string _stName;

		public List<ConverterMessage> Messages { get; } = new List<ConverterMessage>();

		public bool Import(Stream stream, string stStreamName)
		{
			_description = null;
			Messages.Clear();
			byte[] content;
			using (MemoryStream copy = new MemoryStream())
			{
				stream.CopyTo(copy);
				content = copy.ToArray();
			}
			EdsFiles.CanEdsFile eds = new EdsFiles.CanEdsFile(new MemoryStream(content), stStreamName);
			uint uiVendor, uiRevision;
			uint uiProduct = 0;
			if (!eds.GetVendorNumber(out uiVendor) || !eds.GetProductNumber(out uiProduct))
			{
				Messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.FATALERROR, "The file is no CANopen EDS: it names no vendor and product number.", stStreamName));
				return false;
			}
			eds.GetProductRevision(out uiRevision);
			string stId = uiVendor.ToString("X") + "_" + uiProduct.ToString("X");
			string stFolder = Path.Combine(Path.GetTempPath(), "CANopenEds");
			Directory.CreateDirectory(stFolder);
			string stEdsCopy = Path.Combine(stFolder, stId + "_" + uiRevision.ToString("X8") + ".eds");
			File.WriteAllBytes(stEdsCopy, content);
			_stName = eds.GetProductName();
			XElement nodeId = new XElement("Parameter", new XAttribute("ParameterId", 1), new XAttribute("type", "std:USINT"),
				new XElement("Attributes", new XAttribute("channel", "none")), new XElement("Default", 1), new XElement("Name", "NodeId"));
			_description = new XDocument(new XElement("DeviceDescription", new XElement("Types", new XAttribute("namespace", "localTypes")),
				new XElement("Device",
					new XElement("DeviceIdentification", new XElement("Type", 18), new XElement("Id", stId), new XElement("Version", "Revision=16#" + uiRevision.ToString("X8"))),
					new XElement("DeviceInfo", new XElement("Name", _stName), new XElement("Vendor", eds.GetVendorName()),
						new XElement("AdditionalFile", new XAttribute("key", "Common.File.EDS.NativeDescription"), "local:eds")),
					new XElement("Files", new XElement("File", new XAttribute("identifier", "eds"), stEdsCopy)),
					new XElement("Connector", new XAttribute("moduleType", 18), new XAttribute("interface", "Common.CANopen"), new XAttribute("role", "child"),
						new XAttribute("connectorId", 1), new XAttribute("hostpath", -1), new XElement("HostParameterSet", nodeId)))));
			return true;
		}

		public int DeviceDescriptionCount => _description == null ? 0 : 1;

		public string GetDeviceDescription(int nIndex, Stream stream)
		{
			if (nIndex < 0 || nIndex >= DeviceDescriptionCount)
				throw new ArgumentOutOfRangeException("nIndex", nIndex, "Index out of range");
			_description.Save(stream);
			return _stName;
		}

		public void CleanUp()
		{
		}
	}
}
