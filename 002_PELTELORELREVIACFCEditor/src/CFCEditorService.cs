/*
 * On closing of the primary project, gathers the GUIDs of all project objects that embed a CFC
 * implementation object and removes each collapsed-monitoring option entry whose leading GUID text
 * is not among them. Entries have the form "<objectGuid>_<itemId>...", so the GUID prefix alone
 * decides whether an entry survives. The static helpers remove entries for one item id of a host,
 * choosing the owning item's id when there is one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Component that removes stale collapsed-element monitoring options when the primary project closes.
	/// </summary>
	[TypeGuid("{69C0FFF0-F1BD-49CF-9BA9-22556A9AE870}")]
	[SystemInterface("PELTELOR.ELREVIA.CFCEditor.CFCEditorService")]
	public class CFCEditorService : ISystemInstanceRequiresInitialization
	{
		#region ISystemInstanceRequiresInitialization Members
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.ObjectMgr.ProjectClosing += new ProjectClosingEventHandler(ObjectMgr_ProjectClosing);
		}

		void ObjectMgr_ProjectClosing(object sender, ProjectClosingEventArgs e)
		{
			// Closing of any project other than the primary one leaves the options untouched.
			if (APEnvironment.Engine.Projects.PrimaryProject == null ||
				APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle) return;

			#region Clean up monitoring of CollapsedObjects
			List<String> aRemainingCFCs = new List<string>();
			foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(e.ProjectHandle))
			{
				IMetaObjectStub stubObj = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, objectGuid);
				if (stubObj.EmbeddedObjectTypes.Any(p => typeof(ICFCImplementationObject).IsAssignableFrom(p)))
				{
					aRemainingCFCs.Add(stubObj.ObjectGuid.ToString());
				}
			}
			IList<string> monitoredCFCs = OptionsHelper.CollapsedMonitoringObjects;
			// A GUID's default string form is 36 characters, so this is the length of the prefix
			// cut from each entry.
			int length = Guid.Empty.ToString().Length;
			bool changed = false;
			// Walking backwards lets RemoveAt drop entries without shifting the indices still to
			// be visited.
			for (int i = monitoredCFCs.Count - 1; i >= 0; i--)
			{
				string guidStr = monitoredCFCs[i].Substring(0, length);
				if (!aRemainingCFCs.Contains(guidStr))
				{
					changed = true;
					monitoredCFCs.RemoveAt(i);
				}
			}
			// The option is written back only when at least one entry was removed.
			if (changed) OptionsHelper.CollapsedMonitoringObjects = monitoredCFCs;

			#endregion
		}

		static void CleanupCollapsedMonitoringOption(IHost host, Int64 itemId)
		{
			// find and remove from monitoring options
			IList<string> monitoredCFCs = OptionsHelper.CollapsedMonitoringObjects;
			// Key is "<hostGuid>_<itemId>"; an entry matches only when the id in it is not
			// followed by further digits, e.g. key ending "_12" does not match "_123".
			string key = host.ObjectGuid.ToString() + "_" + itemId.ToString();
			bool changed = false;
			for (int i = monitoredCFCs.Count - 1; i >= 0; i--)
			{
				if (monitoredCFCs[i].StartsWith(key) && (monitoredCFCs[i].Length == key.Length || !char.IsDigit(monitoredCFCs[i][key.Length])))
				{
					changed = true;
					monitoredCFCs.RemoveAt(i);
				}
			}
			if (changed) OptionsHelper.CollapsedMonitoringObjects = monitoredCFCs;
		}

		/// <summary>
		/// The id comes from the owner of owningList if that owner is an item, otherwise from the
		/// owner of the item's own list, otherwise from the item itself. Any exception along the
		/// way is swallowed.
		/// </summary>
		internal static void CleanUpMonitoringOption(IHost host, ICFCItemList owningList, ICFCItem item)
		{
			try
			{
				if (owningList != null)
				{
					if (owningList.Owner is ICFCItem ownerItem)
					{
						CleanupCollapsedMonitoringOption(host, ownerItem.Id);
						return;
					}
				}
				if (item?.OwningList?.Owner is ICFCItem owningItem)
				{
					CleanupCollapsedMonitoringOption(host, owningItem.Id);
				}
				else 
				{
					CleanupCollapsedMonitoringOption(host, item.Id);
				}
			}
			catch { /* items could be already removed; cannot determine owners */}
		}

		#endregion
	}
}
