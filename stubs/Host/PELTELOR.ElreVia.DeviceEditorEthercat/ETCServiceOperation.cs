// Stands in for the host framework's ETCServiceOperation: the service id within the EtherCAT service group.
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public enum ETCServiceOperation
	{
		Read = 1,
	}
}
