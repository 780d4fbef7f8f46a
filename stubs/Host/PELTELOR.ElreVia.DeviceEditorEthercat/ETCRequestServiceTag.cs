// Stands in for the host framework's ETCRequestServiceTag: the data tags inside the recipient tag.
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public enum ETCRequestServiceTag : ushort
	{
		Slave = 0x10,
		guid = 0x11,
		Answer = 0x12,
	}
}
