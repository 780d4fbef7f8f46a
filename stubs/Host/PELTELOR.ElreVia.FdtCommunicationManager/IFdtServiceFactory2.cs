// Stands in for the host framework's IFdtServiceFactory2.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	public interface IFdtServiceFactory2 : IFdtServiceFactory
	{
		IFdtComService CreateFdtService(IDeviceObject device, IFdtComServiceCallback callback);

		Guid GetBusCategory { get; }
	}
}
