/*
 * Contract pairing a device filter with predicates that test an explicit connector and a candidate
 * child device.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceService
{
    public interface IConnectorRelationship
    {
		IDeviceFilter Filter
		{
			get;
		}

		bool MatchConnector(IExplicitConnector explicitConnector);
		bool MatchChild(IDeviceIdentification childIdentification);
    }
}
