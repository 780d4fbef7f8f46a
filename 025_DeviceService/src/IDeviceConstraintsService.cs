/*
 * Service-level entry point for constraint questions asked per PLC. Every member takes the PLC
 * identification first, so an implementation can select that PLC's constraints before asking about
 * parents, children, libraries or object types. The Verify methods return a bool and report a
 * separate acceptance flag through an out parameter.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace DeviceService
{
	public interface IDeviceConstraintsService
	{
		/// <summary>
		/// These three overloads differ only in how the parent is given: a device identification,
		/// an explicit connector, or a meta object stub.
		/// </summary>
		bool VerifyParentChildRelationshipForPlc(IDeviceIdentification plcIdentification, IDeviceIdentification parentIdentification, IDeviceIdentification childIdentification, out bool parentChildAcceptable);

		bool VerifyParentChildRelationshipForPlc(IDeviceIdentification plcIdentification, IExplicitConnector explicitConnector, IDeviceIdentification childIdentification, out bool parentChildAcceptable);

		bool VerifyParentChildRelationshipForPlc(IDeviceIdentification plcIdentification, IMetaObjectStub parentStub, IDeviceIdentification childIdentification, out bool parentChildAcceptable);

		IDeviceRelationship GetDeviceRelationship(IDeviceIdentification plcIdentification, IDeviceIdentification parentIdentification);

		IConnectorRelationship GetConnectorRelationship(IDeviceIdentification plcIdentification, IExplicitConnector explicitConnector);

		bool VerifyLibraryIsAvailableToPlc(IDeviceIdentification plcIdentification, string displayName);

		bool VerifyObjectRelationshipForPlc(IDeviceIdentification plcIdentification, Type objectType, out bool objectAcceptable);

		ILibraryRelationship GetLibraryRelationship(IDeviceIdentification plcIdentification);

		IObjectRelationship GetObjectRelationship(IDeviceIdentification plcIdentification);
	}
}
