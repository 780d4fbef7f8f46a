/*
 * Treats a CFC connection as invalid when its source or destination pin is null, or when the
 * body's Find no longer returns a pin for that pin's id. The scan reads every object of a project
 * and keeps those whose CFC body holds such a connection. The per-object repair removes these
 * connections and reports whether none remain, and the project-wide repair does this for each
 * object the scan returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Finds the CFC bodies of a project whose connections lead to a pin the body no longer holds,
	/// and repairs them by removing those connections.
	/// </summary>
	[TypeGuid("{9E1B4D72-5C8A-4F36-A2E9-3B7D1F6C8A50}")]
	public class CFCCheckAndRepairConnections : ICFCCheckAndRepairConnections
	{
		public IEnumerable<Guid> GetObjectsWithInvalidConnections(int nProjectHandle)
		{
			// ToList runs the scan at call time, so the returned list stays the same when objects
			// are repaired later.
			return APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle).Where(objectGuid =>
			{
				ICFCImplementationObject implObj = Common.GetImplementationObjectFromOtherObject(nProjectHandle, objectGuid);
				return implObj != null && InvalidConnections(implObj).Any();
			}).ToList();
		}

		public bool TryRepairInvalidConnections(int nProjectHandle, Guid objectGuid, out int numberOfRepairedConnections)
		{
			numberOfRepairedConnections = 0;
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, objectGuid);
			try
			{
				ICFCImplementationObject implObj = mo.Object.GetType().GetProperty("Implementation")?.GetValue(mo.Object, null) as ICFCImplementationObject;
				if (implObj == null)
					return false;
				// The matches are copied first because removing from Items while this query still
				// enumerates Items would change the sequence under the loop.
				foreach (ICFCConnection connection in InvalidConnections(implObj).ToList())
				{
					implObj.Items.Remove(connection);
					numberOfRepairedConnections++;
				}
				return !InvalidConnections(implObj).Any();
			}
			finally
			{
				// Runs on every path, including when no body is found, so the object taken for
				// modification is always handed back.
				APEnvironment.ObjectMgr.SetObject(mo, true, null);
			}
		}

		public bool TryRepairInvalidConnections(int nProjectHandle, out int numberOfRepairedConnections)
		{
			numberOfRepairedConnections = 0;
			bool bRepaired = true;
			foreach (Guid objectGuid in GetObjectsWithInvalidConnections(nProjectHandle))
			{
				int nRepaired;
				// &= keeps the result false once any object fails, while the remaining objects are
				// still repaired; if nothing is found, the result is true and the count is 0.
				bRepaired &= TryRepairInvalidConnections(nProjectHandle, objectGuid, out nRepaired);
				numberOfRepairedConnections += nRepaired;
			}
			return bRepaired;
		}

		private static IEnumerable<ICFCConnection> InvalidConnections(ICFCImplementationObject implObj)
		{
			return implObj.Items.OfType<ICFCConnection>().Where(connection => !Holds(implObj, connection.SourcePin) || !Holds(implObj, connection.DestinationPin));
		}

		private static bool Holds(ICFCImplementationObject implObj, ICFCPin pin)
		{
			return pin != null && implObj.Find(pin.Id) is ICFCPin;
		}
	}
}
