// Stands in for the host framework's IETCServices: sends EtherCAT services to one master's slave over the controller's connection.
using System;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public interface IETCServices
	{
		Guid MasterGuid { get; set; }

		Guid SlaveGuid { get; set; }

		ushort SlaveAddress { get; set; }

		void CloseService();

		bool SendETCService(ETCOnlineServiceType serviceType, object service, EtcWriterCallback writercallback, EtcReaderCallback readercallback, AsyncCallback ServiceEndCallback);

		bool SendAsyncService(IETCOnlineService etcservice);
	}
}
