// Stands in for an EtherCAT slave on a controller's bus (a device, not rebuilt): it keeps what is written to it, its CoE objects, FoE files,
// EEPROM and registers, so a later read gives it back.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorEthercat;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostEtherCATSlave
	{
		/// <summary>
		/// Register offsets of the slave controller: configured station address, station alias, DL status (ports) and AL status (state).
		/// </summary>
		public const ushort RegStationAddress = 0x0010, RegStationAlias = 0x0012, RegDlStatus = 0x0110, RegAlStatus = 0x0130;

		public HostEtherCATSlave(uint uiVendorId, uint uiProductCode, uint uiRevision)
		{
			VendorId = uiVendorId;
			ProductCode = uiProductCode;
			Revision = uiRevision;
			State = EtcOpModes.Init;
			Name = uiVendorId.ToString("X") + "_" + uiProductCode.ToString("X8");
		}

		/// <summary>
		/// The name the slave tells of itself; by default its vendor and product code in hex, as "2_044C2C52".
		/// </summary>
		public string Name { get; set; }

		public uint VendorId { get; }

		public uint ProductCode { get; }

		public uint Revision { get; }

		/// <summary>
		/// The register space of the slave controller.
		/// </summary>
		public byte[] Memory { get; } = new byte[0x1000];

		/// <summary>
		/// The slave information interface: the station alias is its word 4.
		/// </summary>
		public byte[] Eeprom { get; set; } = new byte[128];

		/// <summary>
		/// The CoE objects by index and subindex; only objects the slave has can be written.
		/// </summary>
		public Dictionary<int, byte[]> Objects { get; } = new Dictionary<int, byte[]>();

		public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

		/// <summary>
		/// The FoE password the slave wants; 0 wants none.
		/// </summary>
		public uint FoePassword { get; set; }

		public static int ObjectKey(ushort usIndex, byte bySubIndex) => (usIndex << 8) | bySubIndex;

		public void SetObject(ushort usIndex, byte bySubIndex, byte[] data)
		{
			Objects[ObjectKey(usIndex, bySubIndex)] = data;
		}

		private ushort Register(ushort usOffset) => BitConverter.ToUInt16(Memory, usOffset);

		private void SetRegister(ushort usOffset, ushort usValue) => BitConverter.GetBytes(usValue).CopyTo(Memory, usOffset);

		public ushort StationAddress
		{
			get { return Register(RegStationAddress); }
			set { SetRegister(RegStationAddress, value); }
		}

		public ushort StationAlias
		{
			get { return BitConverter.ToUInt16(Eeprom, 8); }
			set
			{
				BitConverter.GetBytes(value).CopyTo(Eeprom, 8);
				SetRegister(RegStationAlias, value);
			}
		}

		/// <summary>
		/// The DL status register: two bits a port, binary 10 for a port with a link and a slave behind it.
		/// </summary>
		public ushort PortStatus
		{
			get { return Register(RegDlStatus); }
			set { SetRegister(RegDlStatus, value); }
		}

		public EtcOpModes State
		{
			get { return (EtcOpModes)Memory[RegAlStatus]; }
			set { Memory[RegAlStatus] = (byte)value; }
		}
	}
}
