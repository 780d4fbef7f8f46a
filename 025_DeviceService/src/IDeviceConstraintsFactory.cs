/*
 * Factory contract for building the constraint graph: includes feed filters, filters feed device
 * or connector relationships, and those relationships plus optional library and object
 * relationships feed a constraints object keyed by a PLC match criterion. The default members
 * supply ready-made any-device and any-connector pieces.
 */
using CdsObjectsHelper.Devices;
using System.Collections.Generic;
using System.Xml.Linq;

namespace DeviceService
{
	public interface IDeviceConstraintsFactory
	{
		IDeviceFilter DefaultFilterAnyDevice
		{
			get;
		}

		IDeviceInclude DefaultIncludeAnyDevice
		{
			get;
		}

		IDeviceInclude DefaultIncludeAnyConnector
		{
			get;
		}

		/// <summary>
		/// A call giving only matchPlc, or matchPlc and deviceRelationships, fits both overloads,
		/// so callers pass a typed third argument or name parameters to pick one.
		/// </summary>
		IDeviceConstraints CreateConstraints(MatchDeviceCriteria matchPlc, IEnumerable<IDeviceRelationship> deviceRelationships = null, ILibraryRelationship libraryRelationship = null, IObjectRelationship objectRelationship = null); 

		IDeviceConstraints CreateConstraints(MatchDeviceCriteria matchPlc, IEnumerable<IDeviceRelationship> deviceRelationships = null, IEnumerable<IConnectorRelationship> connectorRelationships = null, ILibraryRelationship libraryRelationship = null, IObjectRelationship objectRelationship = null);

		IDeviceRelationship CreateRelationship(MatchDeviceCriteria matchDevice, IDeviceFilter filter);

		IConnectorRelationship CreateConnectorRelationship(MatchConnectorCriteria matchDevice, IDeviceFilter filter);

		IDeviceFilter CreateFilter(IEnumerable<IDeviceInclude> includes, int? maxChildrenCount = null);

		IDeviceInclude CreateInclude(IEnumerable<XElement> includeElement, MatchDeviceCriteria matchDevice, int? maxCount = null);

		IDeviceInclude CreateInclude(MatchConnectorCriteria matchConnector);

	}
}
