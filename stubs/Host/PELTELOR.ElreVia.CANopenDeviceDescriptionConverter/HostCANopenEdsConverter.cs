// Stands in for the host framework's CANopen EDS converter: it reads the EDS with the host's EDS reader and gives one description of a
// CANopen remote device (type 18), or of a CANopen Safety remote device (type 21) where the EDS lists an SRDO (16#1301 to 16#1340):
// id the vendor and product numbers in hex ("1A_2B", as the CANopen bus scan names a device), version the revision number, name and
// vendor from [DeviceInfo], the EDS as its additional file (a copy kept in $TMPDIR/CANopenEds, as the file handed in may be deleted after
// the import), and the local types in which the CANopen pages keep SDOs, PDOs, their mappings, heartbeat consumers and SRDOs. Its child
// connector holds the node id and the numbers of receive and transmit PDOs the EDS names (parameters 4 and 5, NrOfRXPDO and NrOfTXPDO);
// a safety device has its parent connector 21 beside it. A file without vendor and product number is refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
			bool bSafety = Enumerable.Range(0x1301, 0x40).Any(nIndex => eds.HasObject(nIndex, 0));
			XElement types = new XElement("Types", new XAttribute("namespace", "localTypes"),
				Struct("Struct_SDOParameters", "Index:UINT Subindex:USINT Value:UDINT Size:UINT AbortIfError:BOOL JumpToLine:BOOL Line:UINT"),
				new XElement("BitfieldType", new XAttribute("name", "FLAGS_PDOParameters"), new XAttribute("basetype", "std:BYTE"), Struct(null, "PDOInhibitTimeAvailable:BOOL PDOEventTimerAvailable:BOOL").Elements()),
				Struct("Struct_PDOCommunicationParameter", "COBID:UDINT TransmissionType:USINT PDOParameterAvailable:localTypes:FLAGS_PDOParameters InhibitTime:UINT EventTimer:UINT"),
				Struct("Struct_PDOMappingEntry", "Index:UINT SubIndex:USINT ObjectLength:USINT"), Struct("Struct_PDOParameters", "Index:UINT Subindex:USINT Startbit:USINT Endbit:USINT"),
				Struct("Struct_HeartbeatConsumingParameters", "HeartbeatConsumingNodeID:USINT HeartbeatTime:UINT"));
			if (bSafety)
				types.Add(Struct("Struct_SRDOCommunicationParameter", "COBID1:UDINT COBID2:UDINT RefreshTime:UINT SCT:UINT SRVT:USINT Direction:USINT CRC:UINT CRCSubIndex:USINT Length:USINT"),
					Struct("Struct_SRDOInfo", "IgnoreCRCMismatch:BOOL COBID1Formula:STRING"));
			XElement device = new XElement("Device",
				new XElement("DeviceIdentification", new XElement("Type", bSafety ? 21 : 18), new XElement("Id", stId), new XElement("Version", "Revision=16#" + uiRevision.ToString("X8"))),
				new XElement("DeviceInfo", new XElement("Name", _stName), new XElement("Vendor", eds.GetVendorName()),
					new XElement("AdditionalFile", new XAttribute("key", "Common.File.EDS.NativeDescription"), "local:eds")),
				new XElement("Files", new XElement("File", new XAttribute("identifier", "eds"), stEdsCopy)),
				Connector(18, "child", 1, Parameter(1, "USINT", "1", "NodeId"), Parameter(4, "UINT", eds.GetNrOfRXPDO().ToString(), "NrOfRXPDO"),
					Parameter(5, "UINT", eds.GetNrOfTXPDO().ToString(), "NrOfTXPDO")));
			if (bSafety)
				device.Add(Connector(21, "parent", 3));
			_description = new XDocument(new XElement("DeviceDescription", types, device));
			return true;
		}

		/// <summary>
		/// A struct type of the components given as "name:type" (an elementary type unless it names its namespace).
		/// </summary>
		private static XElement Struct(string stName, string stComponents)
		{
			return new XElement("StructType", new XAttribute("name", stName ?? string.Empty), stComponents.Split(' ').Select(c => c.Split(new[] { ':' }, 2))
				.Select(c => new XElement("Component", new XAttribute("identifier", c[0]), new XAttribute("type", c[1].Contains(":") ? c[1] : "std:" + c[1]))));
		}

		private static XElement Parameter(long lId, string stType, string stDefault, string stName)
		{
			return new XElement("Parameter", new XAttribute("ParameterId", lId), new XAttribute("type", "std:" + stType),
				new XElement("Attributes", new XAttribute("channel", "none")), new XElement("Default", stDefault), new XElement("Name", stName));
		}

		private static XElement Connector(int nModuleType, string stRole, int nConnectorId, params XElement[] parameters)
		{
			return new XElement("Connector", new XAttribute("moduleType", nModuleType), new XAttribute("interface", "Common.CANopen"), new XAttribute("role", stRole),
				new XAttribute("connectorId", nConnectorId), new XAttribute("hostpath", stRole == "child" ? -1 : 1), new XElement("HostParameterSet", parameters));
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
