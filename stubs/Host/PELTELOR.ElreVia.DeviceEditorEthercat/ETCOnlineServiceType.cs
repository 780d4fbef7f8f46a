// Stands in for the host framework's ETCOnlineServiceType: the kinds of EtherCAT service the master on the controller runs.
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public enum ETCOnlineServiceType : byte
	{
		CoE = 1,
		FoE = 2,
		FoEUpload = 3,
		EEpromUpload = 4,
		EEpromDownload = 5,
		ReadMemory = 6,
		WriteMemory = 7,
		AliasAddress = 8,
		OpModeCommand = 9,
		ReadingSDO = 11,
		WritingSDO = 12,
	}
}
