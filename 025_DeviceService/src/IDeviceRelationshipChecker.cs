/*
 * Checks a parent meta object stub against a child device, with an out acceptance flag.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;

namespace DeviceService
{
	public interface IDeviceRelationshipChecker
	{
		bool CheckParentDeviceAcceptance(IMetaObjectStub parentStub, IDeviceIdentification childIdentification, out bool parentChildAcceptable);
	}
}
