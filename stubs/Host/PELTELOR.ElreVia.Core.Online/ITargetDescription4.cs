// Stands in for the host framework's ITargetDescription4.
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ITargetDescription4 : ITargetDescription3
	{
		string SerialNumber { get; set; }

		uint Flags { get; set; }

		uint GwClientGwVersion { get; set; }

		uint GwRtsNsVersion { get; set; }

		byte ByteOrder { get; set; }

		ushort RtsMaxChannels { get; set; }

		BlockDriverType GatewayBlockDriver { get; set; }

		BlockDriverType RuntimeBlockDriver { get; set; }

		RuntimeEncryptionSupport Encryption { get; set; }

		void SetOemData(byte[] byOemData);
	}
}
