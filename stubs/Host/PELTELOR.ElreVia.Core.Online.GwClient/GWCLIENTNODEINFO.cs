// Stands in for the host framework's GWCLIENTNODEINFO: what a gateway tells about one node it found.

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
	public struct GWCLIENTNODEINFO
	{
		public uint TargetType;

		public uint TargetId;

		public uint TargetVersion;

		public uint Flags;

		public uint GwClientGwVersion;

		public uint GwRtsNsVersion;

		public byte IntelByteOrder;

		public ushort RtsMaxChannels;

		public byte BlkDrvType;

		public byte RtsBlkDrvType;
	}
}
