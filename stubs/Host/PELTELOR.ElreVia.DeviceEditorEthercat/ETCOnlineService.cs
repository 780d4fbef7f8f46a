// Stands in for the host framework's ETCOnlineService: holds what is set on one EtherCAT service; each gets its own reference GUID.
using System;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public class ETCOnlineService : IETCOnlineService
	{
		public ETCOnlineService(IETCServices etcService)
		{
			EtcService = etcService;
		}

		public IETCServices EtcService { get; }

		public object Service { get; set; }

		public ETCOnlineServiceType ServiceType { get; set; }

		public uint ModuleInstance { get; set; }

		public ushort SlaveAddress { get; set; }

		public Guid ReferenceNumber { get; } = Guid.NewGuid();

		public EtcWriterCallback WriterCallback { get; set; }

		public EtcReaderCallback ReaderCallback { get; set; }

		public AsyncCallback ServiceEndCallback { get; set; }
	}
}
