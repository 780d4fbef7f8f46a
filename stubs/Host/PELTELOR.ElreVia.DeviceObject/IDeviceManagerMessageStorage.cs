// Stands in for the host framework's IDeviceManagerMessageStorage.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceManagerMessageStorage
	{
		void ClearMessages(Guid applicationGuid, Guid ownerTypeGuid);

		void AddMessage(Guid applicationGuid, Guid objectGuid, Guid ownerTypeGuid, IMessage message);
	}
}
