// Stands in for the host framework's EtcOpModes: the EtherCAT state machine's states, as the AL control register codes them.
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public enum EtcOpModes : byte
	{
		Init = 1,
		PreOp = 2,
		Boot = 3,
		SafeOp = 4,
		Op = 8,
	}
}
