// Stands in for the host framework's ETCServiceOperationTag: the data tag that carries a request's data.
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public enum ETCServiceOperationTag : ushort
	{
		Write = 0x20,
	}
}
