/*
 * Links a device match to a filter for its children, with tests for the device, a child, and a
 * parent–child pair.
 */
using PELTELOR.ElreVia.Core.Device;

namespace DeviceService
{
	public interface IDeviceRelationship
	{
		IDeviceFilter Filter
		{
			get;
		}

		bool MatchDevice(IDeviceIdentification deviceIdentification);

		bool MatchChild(IDeviceIdentification childIdentification);

		bool VerifyParentChildRelationship(IDeviceIdentification parentIdentification, IDeviceIdentification childIdentification, out bool parentChildAcceptable);
	}
}
