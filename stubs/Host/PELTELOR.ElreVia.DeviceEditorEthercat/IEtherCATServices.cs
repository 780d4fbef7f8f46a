// Stands in for the host framework's IEtherCATServices: the EtherCAT service API other plug-ins find as a system interface.
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public interface IEtherCATServices
	{
		bool CoE_SdoRead(IDeviceObject slaveDevice, ushort usIndex, byte bySubIndex, out byte[] byData, out uint uiAbortCode);

		bool CoE_SdoRead(Guid masterGuid, ushort usPhysicalSlaveAddress, ushort usIndex, byte bySubIndex, out byte[] byData, out uint uiAbortCode);

		bool CoE_SdoWrite(IDeviceObject slaveDevice, ushort usIndex, byte bySubIndex, byte[] byData, out uint uiAbortCode);

		bool CoE_SdoWrite(Guid masterGuid, ushort usPhysicalSlaveAddress, ushort usIndex, byte bySubIndex, byte[] byData, out uint uiAbortCode);

		bool FoEDownload(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, uint uiPassword, string stFileName, byte[] byData, out string stErrorText, EtherCATProgressCallback callback);

		bool FoEUpload(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, uint uiPassword, string stFileName, out byte[] byData, out string stErrorText, EtherCATProgressCallback callback);

		bool EEpromUpload(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, uint uiDataSize, out byte[] byData, out string stErrorText, EtherCATProgressCallback callback);

		bool EEpromDownload(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, byte[] byData, out string stErrorText, EtherCATProgressCallback callback);

		void SetOpMode(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, EtcOpModes opmode);

		bool ReadMemory(IOnlineDevice onlineDevice, Guid masterGuid, ushort usAddress, bool bUseAutoincrementAddress, bool bUseBroadCast, ushort usMemOffset, int iSize, out ushort usWorkingCounter, out byte[] byData);

		bool WriteMemory(IOnlineDevice onlineDevice, Guid masterGuid, ushort usAddress, bool bUseAutoincrementAddress, bool bUseBroadCast, ushort usMemOffset, byte[] byData, out ushort usWorkingCounter);

		bool SendAliasAddressService(IOnlineDevice onlineDevice, Guid masterGuid, Guid slaveGuid, ushort usAddress, bool bUseAutoincrementAddress, ushort usStationAlias);
	}
}
