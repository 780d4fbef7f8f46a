// Stands in for the host framework's EtcWriterCallback: writes the request data of one EtherCAT service.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public delegate void EtcWriterCallback(IDataNodeWriter writer, IETCOnlineService etcService);
}
