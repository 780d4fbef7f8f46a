/*
 * Keeps one PendingPreparedParameters per object guid, in a dictionary that lasts as long as the
 * handler. Callers get or create an object's entry and add values keyed by parameter id.
 * SavePreparedParameters later writes each value whose parameter it finds into the object's CFC
 * body and removes that value from the entry. Entries are never removed from the dictionary, only
 * emptied, so an object counts as pending only while its entry holds values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Keeps, per object, the parameter values prepared online that are not yet taken into the
	/// project; saving writes them into the parameters of the objects' CFC bodies.
	/// </summary>
	[TypeGuid("{2D6F9B41-8A3C-4E57-B1D0-6C4A8E2F9D13}")]
	public class CFCPreparedParameterHandler : ICFCPreparedParameterHandler
	{
		private readonly Dictionary<Guid, PendingPreparedParameters> _pending = new Dictionary<Guid, PendingPreparedParameters>();

		/// <summary>
		/// Repeated calls for the same guid return the same entry, so values added through it
		/// accumulate.
		/// </summary>
		public IPendingPreparedParameters GetOrAddParameter(Guid objectGuid)
		{
			PendingPreparedParameters parameters;
			if (!_pending.TryGetValue(objectGuid, out parameters))
			{
				parameters = new PendingPreparedParameters();
				_pending[objectGuid] = parameters;
			}
			return parameters;
		}

		public IEnumerable<Guid> ObjectsWithPendingPreparedParameters
		{
			get { return _pending.Where(pair => pair.Value.PreparedValuesPending).Select(pair => pair.Key).ToList(); }
		}

		public bool TryGetPendingPreparedParameters(Guid objectGuid, out IPendingPreparedParameters pendingPreparedParameters)
		{
			PendingPreparedParameters parameters;
			bool bFound = _pending.TryGetValue(objectGuid, out parameters);
			pendingPreparedParameters = parameters;
			return bFound;
		}

		/// <summary>
		/// Takes the pending values of every object of the primary project into its body's parameters.
		/// </summary>
		public void SavePreparedParameters()
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
				return;
			// Guids that do not exist in the primary project are skipped, and their values stay
			// pending.
			foreach (Guid objectGuid in ObjectsWithPendingPreparedParameters)
			{
				if (!APEnvironment.ObjectMgr.ExistsObject(project.Handle, objectGuid))
					continue;
				PendingPreparedParameters pending = _pending[objectGuid];
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(project.Handle, objectGuid);
				try
				{
					ICFCImplementationObject implObj = mo.Object.GetType().GetProperty("Implementation")?.GetValue(mo.Object, null) as ICFCImplementationObject;
					// continue still runs the finally block, so the object is handed back even
					// when it has no CFC body.
					if (implObj == null)
						continue;
					// Copied with ToList because ClearParameter removes keys from this same
					// dictionary inside the loop.
					foreach (KeyValuePair<long, object> pair in pending.ParameterIdToValue.ToList())
					{
						ICFCParameter parameter = implObj.Find(pair.Key) as ICFCParameter;
						if (parameter != null)
						{
							// Strings are written as they are and other values through
							// Convert.ToString; an int 42 is written as "42".
							parameter.Value = pair.Value as string ?? Convert.ToString(pair.Value);
							// Only values whose parameter was found are cleared; a value whose id
							// matches no parameter stays pending.
							pending.ClearParameter(pair.Key);
						}
					}
				}
				finally
				{
					APEnvironment.ObjectMgr.SetObject(mo, true, null);
				}
			}
		}

		private class PendingPreparedParameters : IPendingPreparedParameters
		{
			private readonly Dictionary<long, object> _values = new Dictionary<long, object>();
			private readonly Dictionary<long, long> _elementIds = new Dictionary<long, long>();

			public void AddValue(long parameterId, object value, long elementId)
			{
				_values[parameterId] = value;
				_elementIds[parameterId] = elementId;
			}

			public void ClearParameter(long parameterId)
			{
				_values.Remove(parameterId);
				_elementIds.Remove(parameterId);
			}

			public IEnumerable<long> GetParameters(long elementId)
			{
				return _elementIds.Where(pair => pair.Value == elementId).Select(pair => pair.Key).ToList();
			}

			public IDictionary<long, object> ParameterIdToValue
			{
				// Returns the live dictionary rather than a copy, so changes made through it
				// bypass _elementIds.
				get { return _values; }
			}

			public bool PreparedValuesPending
			{
				get { return _values.Count > 0; }
			}
		}
	}
}
