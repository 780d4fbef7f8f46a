/*
 * Settings variant of the redundancy command that is keyed on the redundancy object itself rather
 * than on its device. Its batch argument is the selected redundancy object's GUID, and
 * ExecuteBatch accepts only objects of redundancy type. Enabled is inherited, so the command still
 * depends on the selection resolving to a device.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Redundancy
{
	public abstract class AbstractRedundancySettingsCommand : AbstractRedundancyCommand
	{
		#region IStandardCommand Members

		public override string[] CreateBatchArguments()
		{
			return new string[] { GetSelectedRedundancyObject().ToString() };
		}

		/// <summary>
		/// Repeats the base argument checks with the same silent returns, but requires a redundancy
		/// object instead of a device object and saves all editors before executing.
		/// </summary>
		public override void ExecuteBatch(string[] arguments)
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
			if (!typeof(IRedundancyObject).IsAssignableFrom(stub.ObjectType))
			{
				return;
			}
			// Saves pending editor changes before Execute reads the object back through the object
			// manager.
			APEnvironment.Engine.EditorManager.SaveAllEditors(true);
			this.Execute(guidObject);
		}

		#endregion
	}
}
