// Stands in for the host framework's EtcReaderCallback: reads one answer of an EtherCAT service; true ends the exchange.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public delegate bool EtcReaderCallback(IServiceTagReader reader, IETCOnlineService etcService);
}
