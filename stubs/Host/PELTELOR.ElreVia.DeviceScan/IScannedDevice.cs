// Stands in for the host framework's IScannedDevice.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
	public interface IScannedDevice
	{
		IDeviceDescription DevDesc { get; }

		int DeviceType { get; set; }

		string DeviceTypeName { get; set; }

		string DeviceID { get; set; }

		string DeviceName { get; set; }

		bool DeviceError { get; set; }

		uint VendorId { get; }

		uint ProductID { get; }

		uint Revision { get; }

		int Index { get; set; }

		int ExplicitConnectorID { get; set; }

		List<DeviceScanAdditionalParameters> AdditionalParams { get; }

		void AddSubDevice(IScannedDevice device);

		void AddMultiDevDesc(List<IDeviceDescription> devdescs);

		string BuildIecIdentifier(string stName);
	}
}
