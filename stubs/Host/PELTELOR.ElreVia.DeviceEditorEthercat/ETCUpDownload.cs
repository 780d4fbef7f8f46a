// Stands in for the host framework's ETCUpDownload: the state of one FoE or EEPROM transfer.
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public class ETCUpDownload
	{
		public enum Response : byte
		{
			None = 0,
			ReadResponse = 1,
			WriteResponse = 2,
			ErrorResponse = 3,
		}

		public string stFilename = string.Empty;

		public string stFoeFileName = string.Empty;

		public uint uiPassword;

		public Response byResponse;

		public uint uiCompleteDataSize;

		public uint uiPacketOffset;

		public ushort uiPacketSize;

		public byte[] byData = new byte[0];

		public byte[] byCompareData;

		public string stErrorText = string.Empty;
	}
}
