// Stands in for the host framework's IEC 61850 device editor: a server node of its tree.
namespace PELTELOR.ElreVia.DeviceEditorIEC61850
{
    public interface IServer
    {
    }
}
