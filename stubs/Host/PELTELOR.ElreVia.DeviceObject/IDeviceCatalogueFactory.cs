// Stands in for the host framework's IDeviceCatalogueFactory.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// A filter of the device catalogue: returns true when it decides, with bDoNotShowDevice saying whether the device is hidden.
	/// </summary>
	public interface IDeviceCatalogueFactory
	{
		bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice);
	}
}
