// Stands in for the host framework's ETCOnlineServiceTag: the complex tag that holds a request or answer for one slave.
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public enum ETCOnlineServiceTag : ushort
	{
		Recipient = 0x81,
	}
}
