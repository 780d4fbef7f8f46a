// Stands in for the host framework's IETCOnlineService: one EtherCAT service in flight, with its request data and callbacks.
using System;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public interface IETCOnlineService
	{
		IETCServices EtcService { get; }

		object Service { get; set; }

		ETCOnlineServiceType ServiceType { get; set; }

		uint ModuleInstance { get; set; }

		ushort SlaveAddress { get; set; }

		Guid ReferenceNumber { get; }

		EtcWriterCallback WriterCallback { get; set; }

		EtcReaderCallback ReaderCallback { get; set; }

		AsyncCallback ServiceEndCallback { get; set; }
	}
}
