// Stands in for the host framework's scanned device: one device a bus scan found, with its identification, the values of the scanner's
// additional columns, the descriptions that fit it and the devices found behind it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
	public class HostScannedDevice : IScannedDevice2
	{
		private readonly List<IDeviceDescription> _descriptions = new List<IDeviceDescription>();

		public HostScannedDevice(int nDeviceType, string stTypeName, uint uiVendorId, uint uiProductId, uint uiRevision)
		{
			DeviceType = nDeviceType;
			DeviceTypeName = stTypeName;
			VendorId = uiVendorId;
			ProductID = uiProductId;
			Revision = uiRevision;
		}

		/// <summary>
		/// The first description that fits the device.
		/// </summary>
		public IDeviceDescription DevDesc => _descriptions.FirstOrDefault();

		public IList<IDeviceDescription> Descriptions => _descriptions;

		public int DeviceType { get; set; }

		public string DeviceTypeName { get; set; }

		public string DeviceID { get; set; }

		public string DeviceName { get; set; }

		public bool DeviceError { get; set; }

		public uint VendorId { get; }

		public uint ProductID { get; }

		public uint Revision { get; }

		public int Index { get; set; }

		public int ExplicitConnectorID { get; set; }

		public List<DeviceScanAdditionalParameters> AdditionalParams { get; } = new List<DeviceScanAdditionalParameters>();

		public List<IScannedDevice> SubDevices { get; } = new List<IScannedDevice>();

		public void AddSubDevice(IScannedDevice device)
		{
			SubDevices.Add(device);
		}

		public void AddMultiDevDesc(List<IDeviceDescription> devdescs)
		{
			_descriptions.Clear();
			_descriptions.AddRange(devdescs);
		}

		/// <summary>
		/// The name as an IEC identifier: letters, digits and underscores, not starting with a digit.
		/// </summary>
		public string BuildIecIdentifier(string stName)
		{
			StringBuilder identifier = new StringBuilder();
			foreach (char c in stName ?? string.Empty)
				identifier.Append(char.IsLetterOrDigit(c) && c < 128 ? c : '_');
			if (identifier.Length == 0 || char.IsDigit(identifier[0]))
				identifier.Insert(0, '_');
			return identifier.ToString();
		}
	}
}
