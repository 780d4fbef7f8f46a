// Stands in for the host framework's IDeviceRepository5.
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceRepository5 : IDeviceRepository4
	{
		IDeviceCollection GetAllDevices(IRepositorySource source);

		IDeviceCollection GetAllDevices(IDeviceIdentification deviceId, IRepositorySource source);

		IVendorDescription[] GetAllVendorDescriptions();

		IVendorDescription[] GetAllVendorDescriptions(IRepositorySource source);

		IVendorDescription GetVendorDescription(int nVendorId);

		IDeviceCategory GetDeviceCategory(Guid category);

		IDeviceCategory GetDeviceCategory(int nCategory);

		IDeviceFamily GetDeviceFamily(string stFamily);

		IDeviceIdentification ImportDevice(string stPath, IRepositorySource source, bool bSaveDeviceCache);

		IDeviceIdentification ImportDevice(string stPath, IRepositorySource source, Guid converterFactoryGuid, bool bSaveDeviceCache);

		IVendorDescription ImportVendorDescription(string stPath, IRepositorySource source);

		IVendorDescription ImportVendorDescription(Stream stream, IRepositorySource source, string stSourcePath);

		void RemoveDevice(IDeviceIdentification deviceId, IRepositorySource source, bool bSaveDeviceCache);

		void RemoveVendorDescription(int nVendorId, IRepositorySource source);

		void RebuildDeviceCache();

		void SaveDeviceCache();
	}
}
