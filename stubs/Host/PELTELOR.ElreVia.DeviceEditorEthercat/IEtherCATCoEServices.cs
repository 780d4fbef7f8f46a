// Stands in for the host framework's IEtherCATCoEServices: CoE SDO transfers over a given online device.
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public interface IEtherCATCoEServices
	{
		bool CoESdoRead(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, ushort usIndex, byte bySubIndex, out byte[] byData, out uint uiAbortCode);

		bool CoESdoRead(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, ushort usIndex, byte bySubIndex, out byte[] byData, out uint uiAbortCode);

		bool CoESdoWrite(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, ushort usIndex, byte bySubIndex, byte[] byData, out uint uiAbortCode);

		bool CoESdoWrite(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, ushort usIndex, byte bySubIndex, byte[] byData, out uint uiAbortCode);
	}
}
