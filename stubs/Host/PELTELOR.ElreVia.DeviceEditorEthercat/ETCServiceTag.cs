// Stands in for the host framework's ETCServiceTag: the top-level data tags of an EtherCAT service's answer.
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public enum ETCServiceTag : uint
	{
		OpCode = 0x01,
	}
}
