// Stands in for the host framework's IDeviceCatalogueFactory2.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceCatalogueFactory2 : IDeviceCatalogueFactory
	{
		bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice, AddDeviceContext context);
	}
}
