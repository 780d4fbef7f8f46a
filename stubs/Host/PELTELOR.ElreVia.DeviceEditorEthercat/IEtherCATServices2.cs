// Stands in for the host framework's IEtherCATServices2: the service calls that take the slave's device object.
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public interface IEtherCATServices2 : IEtherCATServices
	{
		bool FoEDownload(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, uint uiPassword, string stFileName, byte[] byData, out string stErrorText, EtherCATProgressCallback callback);

		bool FoEUpload(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, uint uiPassword, string stFileName, out byte[] byData, out string stErrorText, EtherCATProgressCallback callback);

		bool EEpromUpload(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, uint uiDataSize, out byte[] byData, out string stErrorText, EtherCATProgressCallback callback);

		bool EEpromDownload(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, byte[] byData, out string stErrorText, EtherCATProgressCallback callback);

		void SetOpMode(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, EtcOpModes opmode);

		bool ReadMemory(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, bool bUseAutoincrementAddress, bool bUseBroadCast, ushort usMemOffset, int iSize, out ushort usWorkingCounter, out byte[] byData);

		bool WriteMemory(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, bool bUseAutoincrementAddress, bool bUseBroadCast, ushort usMemOffset, byte[] byData, out ushort usWorkingCounter);
	}
}
