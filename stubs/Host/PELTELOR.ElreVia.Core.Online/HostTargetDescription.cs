// Stands in for the host framework's target description: what a gateway reported about one device; it holds what is set on it.
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostTargetDescription : ITargetDescription4, ITargetIdent
	{
		public HostTargetDescription(IDeviceAddress address, IDeviceAddress parentAddress, uint dwTargetType, uint dwTargetId, uint dwTargetVersion, string stNodeName, string stDeviceName, string stVendorName)
		{
			Address = address;
			ParentAddress = parentAddress;
			TargetType = dwTargetType;
			TargetId = dwTargetId;
			TargetVersion = dwTargetVersion;
			Name = stNodeName;
			DeviceName = stDeviceName;
			VendorName = stVendorName;
		}

		public IDeviceAddress Address { get; }

		public IDeviceAddress ParentAddress { get; }

		public uint TargetType { get; }

		public uint TargetId { get; }

		public uint TargetVersion { get; }

		public string Name { get; }

		public string DeviceName { get; }

		public string VendorName { get; }

		public string TypeName { get; set; }

		public bool LockToCache { get; set; }

		/// <summary>
		/// The device's identity: its target type, id and version.
		/// </summary>
		public ITargetIdent Ident => this;

		uint ITargetIdent.Type => TargetType;

		uint ITargetIdent.Id => TargetId;

		uint ITargetIdent.Version => TargetVersion;

		public BlockDriverType BlockDriver { get; set; }

		public string BlockDriverAddress { get; set; }

		public string SerialNumber { get; set; }

		public uint Flags { get; set; }

		public uint GwClientGwVersion { get; set; }

		public uint GwRtsNsVersion { get; set; }

		public byte ByteOrder { get; set; }

		public ushort RtsMaxChannels { get; set; }

		public BlockDriverType GatewayBlockDriver { get; set; }

		public BlockDriverType RuntimeBlockDriver { get; set; }

		public RuntimeEncryptionSupport Encryption { get; set; }

		public byte[] OemData { get; private set; }

		public void SetOemData(byte[] byOemData)
		{
			OemData = byOemData;
		}
	}
}
