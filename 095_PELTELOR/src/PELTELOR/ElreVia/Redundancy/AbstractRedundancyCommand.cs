/*
 * Base class for redundancy commands that reduces the current navigator selection to one device
 * GUID, which drives both whether the command is enabled and the single batch argument it
 * produces. CreateBatchArguments turns that GUID into a one-element array. ExecuteBatch parses the
 * array back, checks that the GUID names a device object in the primary project, and only then
 * calls the virtual Execute, which does nothing here. Subclasses supply Name, Description and
 * BatchCommand and override Execute. Both selection helpers read the primary project's selection
 * directly, so their results follow whatever is selected at the moment of the call.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.Redundancy
{
	public abstract class AbstractRedundancyCommand : IStandardCommand2
	{
		#region ICommand Members

		abstract public string Name { get; }

		abstract public string Description { get; }

		abstract public string[] BatchCommand { get; }

		/// <summary>
		/// The context-menu flag is ignored, so both overloads yield the same argument.
		/// </summary>
		virtual public string[] CreateBatchArguments(bool bInvokedByContextMenu)
		{
			return this.CreateBatchArguments();
		}

		virtual public string[] CreateBatchArguments()
		{
			// When the selection does not resolve to a device, the argument is the string form of
			// Guid.Empty.
			return new string[] { GetSelectedRedundancyDevice().ToString() };
		}

		#endregion

		#region IStandardCommand Members

		public string ToolTipText
		{
			get
			{
				return this.Description;
			}
		}

		
		public Icon SmallIcon
		{
			get
			{
				return null;
			}
		}

		
		public Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		public void AddedToUI()
		{
			
		}

		public void RemovedFromUI()
		{
			
		}

		public Guid Category
		{
			get
			{
				return RedundancyCommandCategory.TypeGuid;
			}
		}

		virtual public bool Enabled			
		{
			get
			{
				// True only when GetSelectedRedundancyDevice resolves the selection to a device,
				// so the same rules decide both enablement and the batch argument.
				return ((Guid.Empty != AbstractRedundancyCommand.GetSelectedRedundancyDevice()));	
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			// Returns false whenever bContextMenu is false; in a context menu the command shows
			// only while Enabled is true.
			return bContextMenu && this.Enabled;
		}

		/// <summary>
		/// Exactly one argument is required, and a wrong count or a value that does not parse as a
		/// Guid throws. A missing primary project, an unknown GUID, or an object that is not a
		/// device returns silently without calling Execute.
		/// </summary>
		virtual public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			if (arguments.Length < 1)
			{
				throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 1);
			}
			if (arguments.Length > 1)
			{
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 1);
			}
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				return;
			}
			Guid guidObject;
			if (!Guid.TryParse(arguments[0], out guidObject))
			{
				throw new BatchWrongArgumentTypeException(this.BatchCommand, 0, "Guid");
			}
			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, guidObject))
			{
				return;
			}
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guidObject);
			if (!typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
			{
				return;
			}
			this.Execute(guidObject);
		}


		/// <summary>
		/// Empty default; concrete commands override it to act on the validated GUID.
		/// </summary>
		virtual public void Execute(Guid guidObject)
		{
			
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Accepts exactly one selected node in two cases. A device node with at least one direct
		/// child of plc logic type returns the device's own GUID; only direct children are scanned,
		/// not deeper descendants. A redundancy object node returns the device GUID it references,
		/// but only if that object still exists. Any other selection, including no selection or
		/// several nodes, yields Guid.Empty.
		/// </summary>
		protected static Guid GetSelectedRedundancyDevice()
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null || 
				APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes == null ||
				APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes.Length != 1)
			{
				return Guid.Empty;
			}

			if (typeof(IDeviceObject).IsAssignableFrom(
				APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes[0].ObjectType))
			{
				// - scan sub nodes for plc logic
				foreach (PELTELOR.ElreVia.Core.Objects.ISVNode node in APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes[0].Children)
				{
					if (typeof(IPlcLogicObject).IsAssignableFrom(node.ObjectType))
					{
						return APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes[0].ObjectGuid;
					}
				}
			}
			else if (typeof(IRedundancyObject).IsAssignableFrom(
				APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes[0].ObjectType))
			{
				IMetaObject metaObjectRO = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes[0].GetObjectToRead();
				IRedundancyObject redundancyObject = metaObjectRO.Object as IRedundancyObject;

				if (APEnvironment.ObjectMgr.ExistsObject(metaObjectRO.ProjectHandle, redundancyObject.DeviceObjectGuid))
				{
					return redundancyObject.DeviceObjectGuid;
				}
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Returns the node's own GUID, not the device it references, and only when exactly one
		/// node is selected and that node is a redundancy object.
		/// </summary>
		protected static Guid GetSelectedRedundancyObject()
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null ||
				APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes == null ||
				APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes.Length != 1 ||
				!typeof(IRedundancyObject).IsAssignableFrom(
				APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes[0].ObjectType))
			{
				return Guid.Empty;
			}

			return APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes[0].ObjectGuid;
		}
		#endregion
	}
}
