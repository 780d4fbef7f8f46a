// Stands in for the host framework's ETCCoERequestResponse: the state of one CoE SDO transfer.
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public class ETCCoERequestResponse
	{
		public enum ETCCoESDOCommands : byte
		{
			SDOREAD = 1,
			SDOWRITE = 2,
			SDOREADRESPONSE = 3,
			SDOWRITERESPONSE = 4,
			SDOERROR = 5,
		}

		public ETCCoESDOCommands bySDOCommand;

		public ushort uiIndex;

		public byte bySubIndex;

		public ushort uiCompleteDataSize;

		public ushort uiPacketOffset;

		public byte byPacketSize;

		public byte[] byData = new byte[0];
	}
}
