// Stands in for the host framework's ETCServiceOpCode: the service group of an EtherCAT service (the newer one carries a reference GUID).
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public enum ETCServiceOpCode : ushort
	{
		Message = 0x81,
		guid = 0x82,
	}
}
