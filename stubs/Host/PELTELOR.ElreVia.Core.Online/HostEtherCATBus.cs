// Stands in for the EtherCAT master running on a controller and its bus (a device, not rebuilt): it holds the slaves it is given, in bus
// order, gives them station addresses from 1001 on, and answers the EtherCAT services of the online device as the slaves would. At login
// the simulated controller makes its bus from the project (FromProject).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostEtherCATBus
	{
		public const ushort FirstStationAddress = 1001;

		/// <summary>
		/// The abort code of a CoE access to an object the slave does not have.
		/// </summary>
		public const uint AbortObjectDoesNotExist = 0x06020000;

		/// <summary>
		/// FoE error codes: file not found, access denied.
		/// </summary>
		public const uint FoeNotFound = 1, FoeAccessDenied = 2;

		private readonly List<HostEtherCATSlave> _slaves = new List<HostEtherCATSlave>();

		public IList<HostEtherCATSlave> Slaves => _slaves.AsReadOnly();

		public HostEtherCATSlave AddSlave(HostEtherCATSlave slave)
		{
			slave.StationAddress = (ushort)(FirstStationAddress + _slaves.Count);
			_slaves.Add(slave);
			return slave;
		}

		/// <summary>
		/// The bus of the controller's EtherCAT master in the primary project, or null when it has none: one slave for each device below the
		/// master, in the project's order (depth first), with the vendor id and product code its description's id gives in hex
		/// ("2_044C2C52"), the revision of its parameter 10, and each object of its ESI object dictionary, zero-filled.
		/// </summary>
		public static HostEtherCATBus FromProject(Guid controllerGuid)
		{
			IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject;
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			if (project == null || !objectManager.ExistsObject(project.Handle, controllerGuid))
				return null;
			Func<Guid, IDeviceObject> device = guid => objectManager.GetObjectToRead(project.Handle, guid).Object as IDeviceObject;
			Func<Guid, IEnumerable<Guid>> below = null;
			below = guid => objectManager.GetMetaObjectStub(project.Handle, guid).SubObjectGuids.SelectMany(sub => device(sub) != null ? new[] { sub }.Concat(below(sub)) : Enumerable.Empty<Guid>());
			Guid master = below(controllerGuid).FirstOrDefault(guid => device(guid).DeviceIdentification?.Type == ETCNotification.MasterDeviceType);
			if (master == Guid.Empty)
				return null;
			HostEtherCATBus bus = new HostEtherCATBus();
			foreach (IDeviceObject slave in below(master).Select(device))
			{
				string[] id = slave.DeviceIdentification.Id.Split(' ')[0].Split('_');
				IParameter revision = slave.Connectors.Cast<IConnector>().Select(c => c.HostParameterSet).FirstOrDefault(set => set.Contains(10))?.GetParameter(10);
				HostEtherCATSlave added = bus.AddSlave(new HostEtherCATSlave(Hex(id[0]), id.Length > 1 ? Hex(id[1]) : 0, revision == null ? 0 : Hex(revision.Value.Replace("16#", ""))));
				XElement dictionary = (slave.CustomItems?.Cast<ICustomItem>() ?? Enumerable.Empty<ICustomItem>()).SelectMany(item => XElement.Parse(item.Data).DescendantsAndSelf())
					.FirstOrDefault(e => e.Name.LocalName == "Dictionary");
				Func<XElement, string, string> text = (e, name) => e.Elements().FirstOrDefault(c => c.Name.LocalName == name)?.Value;
				foreach (XElement obj in dictionary?.Descendants().Where(e => e.Name.LocalName == "Object") ?? Enumerable.Empty<XElement>())
				{
					XElement dataType = dictionary.Descendants().FirstOrDefault(e => e.Name.LocalName == "DataType" && text(e, "Name") == text(obj, "Type") && e.Elements().Any(c => c.Name.LocalName == "SubItem"));
					foreach (XElement item in dataType?.Elements().Where(e => e.Name.LocalName == "SubItem") ?? new[] { obj })
						added.SetObject((ushort)EsiNumber(text(obj, "Index")), (byte)EsiNumber(text(item, "SubIdx")), new byte[(EsiNumber(text(item, "BitSize")) + 7) / 8]);
				}
			}
			return bus;
		}

		private static uint Hex(string stValue)
		{
			uint value;
			uint.TryParse(stValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
			return value;
		}

		/// <summary>
		/// ESI numbers are decimal or hex with the prefix "#x".
		/// </summary>
		private static uint EsiNumber(string stValue)
		{
			stValue = (stValue ?? string.Empty).Trim();
			uint value;
			return stValue.StartsWith("#x", StringComparison.OrdinalIgnoreCase) ? Hex(stValue.Substring(2)) : uint.TryParse(stValue, out value) ? value : 0;
		}

		/// <summary>
		/// The slave at the address: an auto-increment address is the negated position on the bus, any other the station address.
		/// </summary>
		public HostEtherCATSlave Find(ushort usAddress, bool bAutoIncrement)
		{
			if (bAutoIncrement)
			{
				int nPosition = (0x10000 - usAddress) & 0xFFFF;
				return nPosition < _slaves.Count ? _slaves[nPosition] : null;
			}
			return _slaves.FirstOrDefault(s => s.StationAddress == usAddress);
		}

		/// <summary>
		/// Answers one EtherCAT service: its recipient tag names the slave and the service, its write tag holds the request.
		/// </summary>
		internal HostServiceTagReader Execute(HostOnlineDevice.HostServiceWriter request)
		{
			HostOnlineDevice.HostServiceWriter recipient = request.Tags.Where(t => t.Key == (int)ETCOnlineServiceTag.Recipient).Select(t => t.Value).OfType<HostOnlineDevice.HostServiceWriter>().First();
			BinaryReader slaveTag = Tag(recipient, (int)ETCRequestServiceTag.Slave);
			slaveTag.ReadUInt32();
			ushort usAddress = slaveTag.ReadUInt16();
			byte[] reference = slaveTag.ReadBytes(16);
			ETCOnlineServiceType type = (ETCOnlineServiceType)slaveTag.ReadByte();
			BinaryReader data = Tag(recipient, (int)ETCServiceOperationTag.Write) ?? new BinaryReader(new MemoryStream());
			MemoryStream answer = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(answer);
			switch (type)
			{
				case ETCOnlineServiceType.CoE:
					CoE(Find(usAddress, false), data, writer);
					break;
				case ETCOnlineServiceType.FoE:
				case ETCOnlineServiceType.FoEUpload:
				case ETCOnlineServiceType.EEpromUpload:
				case ETCOnlineServiceType.EEpromDownload:
					File(Find(usAddress, false), type, data, writer);
					break;
				case ETCOnlineServiceType.ReadMemory:
				case ETCOnlineServiceType.WriteMemory:
					Memory(usAddress, type == ETCOnlineServiceType.WriteMemory, data, writer);
					break;
				case ETCOnlineServiceType.AliasAddress:
					ushort usAlias = data.ReadUInt16();
					HostEtherCATSlave aliased = Find(usAddress, data.ReadByte() != 0);
					if (aliased != null)
						aliased.StationAlias = usAlias;
					break;
				case ETCOnlineServiceType.OpModeCommand:
					HostEtherCATSlave slave = Find(usAddress, false);
					if (slave != null)
						slave.State = (EtcOpModes)data.ReadByte();
					break;
			}
			return new HostServiceTagReader(0, new HostServiceTagReader((long)ETCOnlineServiceTag.Recipient,
				new HostServiceTagReader((long)ETCRequestServiceTag.guid, reference),
				new HostServiceTagReader((long)ETCRequestServiceTag.Answer, answer.ToArray())));
		}

		private static BinaryReader Tag(HostOnlineDevice.HostServiceWriter writer, int nTagId)
		{
			HostOnlineDevice.HostDataNodeWriter tag = writer.Tags.Where(t => t.Key == nTagId).Select(t => t.Value).OfType<HostOnlineDevice.HostDataNodeWriter>().FirstOrDefault();
			return tag == null ? null : new BinaryReader(new MemoryStream(tag.Data));
		}

		/// <summary>
		/// An SDO upload answers the object's bytes from the asked offset, up to 255 a segment; a download keeps the segment's bytes.
		/// </summary>
		private static void CoE(HostEtherCATSlave slave, BinaryReader request, BinaryWriter answer)
		{
			ETCCoERequestResponse.ETCCoESDOCommands command = (ETCCoERequestResponse.ETCCoESDOCommands)request.ReadByte();
			request.ReadByte();
			ushort usIndex = request.ReadUInt16();
			byte bySubIndex = request.ReadByte();
			request.ReadByte();
			ushort usComplete = request.ReadUInt16();
			ushort usOffset = request.ReadUInt16();
			byte byPacket = request.ReadByte();
			byte[] value;
			int nKey = HostEtherCATSlave.ObjectKey(usIndex, bySubIndex);
			if (slave == null || !slave.Objects.TryGetValue(nKey, out value))
			{
				CoEAnswer(answer, ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR, usIndex, bySubIndex, 4, 0, BitConverter.GetBytes(AbortObjectDoesNotExist));
				return;
			}
			if (command == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE)
			{
				if (usOffset == 0)
					slave.Objects[nKey] = value = new byte[usComplete];
				Buffer.BlockCopy(request.ReadBytes(byPacket), 0, value, usOffset, Math.Min(byPacket, Math.Max(0, value.Length - usOffset)));
				CoEAnswer(answer, ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE, usIndex, bySubIndex, usComplete, usOffset, new byte[byPacket], false);
				return;
			}
			int nSize = Math.Max(0, Math.Min(255, value.Length - usOffset));
			CoEAnswer(answer, ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE, usIndex, bySubIndex, (ushort)value.Length, usOffset, value.Skip(usOffset).Take(nSize).ToArray());
		}

		private static void CoEAnswer(BinaryWriter answer, ETCCoERequestResponse.ETCCoESDOCommands command, ushort usIndex, byte bySubIndex, ushort usComplete, ushort usOffset, byte[] data, bool bWithData = true)
		{
			answer.Write((byte)command);
			answer.Write((byte)0);
			answer.Write(usIndex);
			answer.Write(bySubIndex);
			answer.Write((byte)0);
			answer.Write(usComplete);
			answer.Write(usOffset);
			answer.Write((byte)data.Length);
			if (bWithData)
				answer.Write(data);
		}

		/// <summary>
		/// FoE and EEPROM transfers: a download keeps the packets, an upload answers up to 1000 bytes from the asked offset.
		/// </summary>
		private static void File(HostEtherCATSlave slave, ETCOnlineServiceType type, BinaryReader request, BinaryWriter answer)
		{
			string stName = Encoding.ASCII.GetString(request.ReadBytes(84)).TrimEnd('\0');
			uint uiPassword = request.ReadUInt32();
			request.ReadBytes(4);
			uint uiComplete = request.ReadUInt32();
			uint uiOffset = request.ReadUInt32();
			byte[] content;
			if (slave == null || (type == ETCOnlineServiceType.FoE || type == ETCOnlineServiceType.FoEUpload) && slave.FoePassword != 0 && slave.FoePassword != uiPassword)
			{
				FileError(answer, FoeAccessDenied);
				return;
			}
			if (type == ETCOnlineServiceType.FoE || type == ETCOnlineServiceType.EEpromDownload)
			{
				ushort usPacket = request.ReadUInt16();
				if (type == ETCOnlineServiceType.FoE)
				{
					if (uiOffset == 0 || !slave.Files.TryGetValue(stName, out content))
						slave.Files[stName] = content = new byte[uiComplete];
				}
				else
				{
					if (slave.Eeprom.Length < uiComplete)
						slave.Eeprom = slave.Eeprom.Concat(new byte[uiComplete - slave.Eeprom.Length]).ToArray();
					content = slave.Eeprom;
				}
				Buffer.BlockCopy(request.ReadBytes(usPacket), 0, content, (int)uiOffset, Math.Min(usPacket, Math.Max(0, content.Length - (int)uiOffset)));
				FileAnswer(answer, ETCUpDownload.Response.WriteResponse, uiComplete, uiOffset, usPacket, new byte[0]);
				return;
			}
			if (type == ETCOnlineServiceType.FoEUpload)
			{
				if (!slave.Files.TryGetValue(stName, out content))
				{
					FileError(answer, FoeNotFound);
					return;
				}
			}
			else
				content = slave.Eeprom.Take((int)Math.Min(uiComplete, (uint)slave.Eeprom.Length)).ToArray();
			byte[] packet = content.Skip((int)uiOffset).Take(1000).ToArray();
			FileAnswer(answer, ETCUpDownload.Response.ReadResponse, (uint)content.Length, uiOffset, (ushort)packet.Length, packet);
		}

		private static void FileError(BinaryWriter answer, uint uiCode)
		{
			FileAnswer(answer, ETCUpDownload.Response.ErrorResponse, 4, 0, 4, BitConverter.GetBytes(uiCode));
		}

		private static void FileAnswer(BinaryWriter answer, ETCUpDownload.Response response, uint uiComplete, uint uiOffset, ushort usPacket, byte[] data)
		{
			answer.Write(new byte[84]);
			answer.Write(0U);
			answer.Write((byte)response);
			answer.Write(new byte[3]);
			answer.Write(uiComplete);
			answer.Write(uiOffset);
			answer.Write(usPacket);
			answer.Write(data);
		}

		/// <summary>
		/// Register access of one slave, or of every slave with a broadcast; the working counter counts the slaves that took part.
		/// </summary>
		private void Memory(ushort usAddress, bool bWrite, BinaryReader request, BinaryWriter answer)
		{
			bool bAutoIncrement = request.ReadByte() != 0;
			bool bBroadcast = request.ReadByte() != 0;
			ushort usOffset = request.ReadUInt16();
			int nSize = Math.Min(request.ReadUInt16(), 0x1000 - usOffset);
			List<HostEtherCATSlave> slaves = bBroadcast ? _slaves : new[] { Find(usAddress, bAutoIncrement) }.Where(s => s != null).ToList();
			byte[] data = bWrite ? request.ReadBytes(nSize) : new byte[nSize];
			foreach (HostEtherCATSlave slave in slaves)
			{
				for (int i = 0; i < data.Length; i++)
				{
					if (bWrite)
						slave.Memory[usOffset + i] = data[i];
					else
						data[i] |= slave.Memory[usOffset + i];
				}
			}
			answer.Write((byte)1);
			answer.Write((byte)0);
			answer.Write((ushort)slaves.Count);
			if (!bWrite)
				answer.Write(data);
		}
	}
}
