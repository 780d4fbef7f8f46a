// Stands in for the host framework's IDeviceScannerFactory.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
	public interface IDeviceScannerFactory
	{
		bool Enabled(int iDeviceType, out bool bMatch);

		bool GetMatch(int iDeviceType);

		bool CheckInput(DeviceScanAdditionalParameters Additionalparams, string stData);

		List<Control> GetAdditionalControls(int iDeviceType);

		List<DeviceScanAdditionalParameters> GetAdditionalParameters(int iDeviceType);

		bool SaveData(List<DeviceScanAdditionalParameters> paramlist, IDeviceObject device, IDeviceObject rootdevice);

		bool FilterData(List<DeviceScanAdditionalParameters> paramlist);

		void DeviceSelectChanged(List<DeviceScanAdditionalParameters> paramlist);

		bool IdentifyButtonAvailable(int iDeviceType);

		bool NominateButtonAvailable(int iDeviceType);

		bool UploadDeviceDescriptionAvailable(int iDeviceType);

		string ConvertStringFromParameter(int iDeviceType, long lParameterID, IServiceTagReader str, ref bool bUseDefaultConverter);

		byte[] ConvertParameterToData(int iDeviceType, DeviceScanAdditionalParameters param, ref bool bUseDefaultConverter);

		string GetDeviceType(int iDeviceType, int iVendorID, int iProductID, int iRevision, List<DeviceScanAdditionalParameters> paramlist);

		IDeviceDescriptionConverterFactory GetConverter();

		bool NominateButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc);

		bool IdentifyButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc);

		void UploadButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc);
	}
}
