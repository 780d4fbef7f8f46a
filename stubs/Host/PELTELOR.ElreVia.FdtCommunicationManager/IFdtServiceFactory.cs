// Stands in for the host framework's IFdtServiceFactory (creates the communication service for a device's bus).
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	public interface IFdtServiceFactory
	{
		bool GetMatch(IDeviceObject device);

		void GetSupportedProtocol(out Guid busCategory, out string busCategoryName, out string communicationType);

		IFdtComService CreateFdtService(IDeviceObject device);
	}
}
