// Stands in for the host framework's FDT communication: sends a fieldbus service through a controller's online device. The stand-in
// reaches no fieldbus: while the online device is connected, its simulated CANopen nodes answer (an emergency subscription with the
// node's next emergency message); otherwise the service fails.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	[TypeGuid("{BFC35257-CB64-434E-B61A-B443F0B4D5C7}")]
	public class HostFdtAsyncService : IFdtAsyncService
	{
		public IFdtService CreateService(uint uiBusType, uint uiNetworkId, Guid guidInvokeId, FdtServiceTypes eType, FdtServiceWriter writer, FdtServiceReader reader, AsyncCallback callback)
		{
			return new HostFdtService(guidInvokeId, writer, reader, callback);
		}

		/// <summary>
		/// Writes the request, hands the answer to the service's reader and, once the reader has finished the service, calls back. A reader
		/// that continues the transfer sends the service again itself.
		/// </summary>
		public IAsyncResult SendAsyncService(IOnlineDevice onlineDevice, IFdtService service)
		{
			HostFdtService fdtService = (HostFdtService)service;
			HostOnlineDevice device = onlineDevice as HostOnlineDevice;
			HostOnlineDevice.HostDataNodeWriter request = new HostOnlineDevice.HostDataNodeWriter();
			fdtService.Writer(request, service);
			// An emergency subscription is answered when the node sends its next emergency message.
			if (device != null && device.IsConnected && device.CANopenNodes.Subscribe(request.Data, emergency => Finish(fdtService, device.IsConnected ? emergency : null)))
				return new HostFdtService.Result(service);
			return Finish(fdtService, device != null && device.IsConnected ? device.CANopenNodes.Answer(request.Data) : null);
		}

		private static IAsyncResult Finish(HostFdtService service, byte[] answer)
		{
			service.ServiceResult = answer != null ? FdtServiceResults.Success : FdtServiceResults.FdtFault;
			HostFdtService.Result result = new HostFdtService.Result(service);
			if (answer != null && !service.Reader(new HostServiceTagReader(0, answer), service))
				return result;
			service.Callback?.Invoke(result);
			return result;
		}

		public void CloseService()
		{
		}
	}
}
