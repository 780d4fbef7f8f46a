/*
 * Holds the constraint set for one kind of PLC: a predicate that recognises the PLC, ordered
 * device and connector relationships, and library and object relationships. The constructors copy
 * the supplied relationships into arrays and fill missing library and object relationships from
 * the factories' any-filters. VerifyParentChildRelationshipForPlc combines the PLC predicate with
 * the first device relationship matching the parent to judge a child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using CdsObjectsHelper.Devices;
namespace DeviceService
{
	public class DeviceConstraints : IDeviceConstraints
	{
		private readonly MatchDeviceCriteria _plcMatch;

		private readonly IDeviceRelationship[] _deviceRelationships;

		private readonly IConnectorRelationship[] _connectorRelationships;

		public ILibraryRelationship LibraryRelationship { get; private set; }

		public IObjectRelationship ObjectRelationship { get; private set; }

		/// <summary>
		/// This overload takes no connector relationships, so GetConnectorRelationship on instances
		/// built by it always returns null.
		/// </summary>
		public DeviceConstraints(MatchDeviceCriteria matchPlc, IEnumerable<IDeviceRelationship> deviceRelationships = null, ILibraryRelationship libraryRelationship = null, IObjectRelationship objectRelationship = null)
		{
			_ = matchPlc ?? throw new ArgumentNullException("matchPlc");
			_plcMatch = matchPlc;
			// ToArray copies the sequence once, so later changes to the caller's collection are
			// not seen. A null sequence becomes an empty array.
			_deviceRelationships = deviceRelationships?.ToArray() ?? Array.Empty<IDeviceRelationship>();
			_connectorRelationships = Array.Empty<IConnectorRelationship>();
			LibraryRelationship = libraryRelationship ?? AP.Deps.LibraryConstraintsFactory.CreateRelationship(AP.Deps.LibraryConstraintsFactory.DefaultFilterAnyLibrary);
			ObjectRelationship = objectRelationship ?? AP.Deps.ObjectConstraintsFactory.CreateRelationship(AP.Deps.ObjectConstraintsFactory.DefaultFilterAnyObject);
		}

		public DeviceConstraints(MatchDeviceCriteria matchPlc, IEnumerable<IDeviceRelationship> deviceRelationships = null, IEnumerable<IConnectorRelationship> connectorRelationships = null, ILibraryRelationship libraryRelationship = null, IObjectRelationship objectRelationship = null)
		{
			_ = matchPlc ?? throw new ArgumentNullException("matchPlc");
			_plcMatch = matchPlc;
			_deviceRelationships = deviceRelationships?.ToArray() ?? Array.Empty<IDeviceRelationship>();
			_connectorRelationships = connectorRelationships?.ToArray() ?? Array.Empty<IConnectorRelationship>();
			LibraryRelationship = libraryRelationship ?? AP.Deps.LibraryConstraintsFactory.CreateRelationship(AP.Deps.LibraryConstraintsFactory.DefaultFilterAnyLibrary);
			ObjectRelationship = objectRelationship ?? AP.Deps.ObjectConstraintsFactory.CreateRelationship(AP.Deps.ObjectConstraintsFactory.DefaultFilterAnyObject);
		}

		public bool MatchPlc(IDeviceIdentification plcIdentification)
		{
			return _plcMatch(plcIdentification);
		}

		public IDeviceRelationship GetDeviceRelationship(IDeviceIdentification deviceIdentification)
		{
			// The first match in array order wins, so when several relationships match the same
			// parent, the one supplied earliest decides. Returns null if none match.
			return _deviceRelationships.Where((IDeviceRelationship r) => r.MatchDevice(deviceIdentification)).FirstOrDefault();
		}

		public IConnectorRelationship GetConnectorRelationship(IExplicitConnector explicitConnector)
		{
			return _connectorRelationships.Where((IConnectorRelationship r) => r.MatchConnector(explicitConnector)).FirstOrDefault();
		}

		/// <summary>
		/// The return value says whether a rule applied, and the out value says whether the child
		/// is allowed. Any null argument, an unmatched PLC, or no relationship for the parent gives
		/// false and false. A found relationship gives true, with the child accepted only if its
		/// filter returns an include.
		/// </summary>
		public bool VerifyParentChildRelationshipForPlc(IDeviceIdentification plcIdentification, IDeviceIdentification parentIdentification, IDeviceIdentification childIdentification, out bool parentChildAcceptable)
		{
			if (plcIdentification == null || parentIdentification == null || childIdentification == null)
			{
				parentChildAcceptable = false;
				return false;
			}
			if (_plcMatch(plcIdentification))
			{
				IDeviceRelationship deviceRelationship = GetDeviceRelationship(parentIdentification);
				if (deviceRelationship != null)
				{
					IDeviceInclude include = deviceRelationship.Filter.GetInclude(childIdentification);
					parentChildAcceptable = include != null;
					return true;
				}
			}
			parentChildAcceptable = false;
			return false;
		}
	}
}
