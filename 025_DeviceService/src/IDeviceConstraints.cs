/*
 * Groups the constraints tied to one PLC: a match test for that PLC, its library and object
 * relationships, lookups of the device or connector relationship that applies, and a parent–child
 * check returning a bool plus a separate out flag.
 */
using CdsObjectsHelper;
using CdsObjectsHelper.Devices;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using DeviceService.Services;

namespace DeviceService
{
	public interface IDeviceConstraints
	{
		ILibraryRelationship LibraryRelationship
		{
			get;
		}

		IObjectRelationship ObjectRelationship
		{
			get;
		}

		bool MatchPlc(IDeviceIdentification plcIdentification);

		IDeviceRelationship GetDeviceRelationship(IDeviceIdentification deviceIdentification);

		IConnectorRelationship GetConnectorRelationship(IExplicitConnector explicitConnector);

		bool VerifyParentChildRelationshipForPlc(IDeviceIdentification plcIdentification, IDeviceIdentification parentIdentification, IDeviceIdentification childIdentification, out bool parentChildAcceptable);
	}
}
