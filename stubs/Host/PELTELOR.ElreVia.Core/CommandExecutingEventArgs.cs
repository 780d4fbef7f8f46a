// Stands in for the host framework's CommandExecutingEventArgs.
using System;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core
{
	public class CommandExecutingEventArgs : AbstractCommandExecutionEventArgs
	{
		public CommandExecutingEventArgs(ICommand command, Guid commandGuid, string[] batchArguments)
			: base(command, commandGuid, batchArguments)
		{
		}

		/// <summary>The reason a handler stopped the command, or null.</summary>
		public Exception CancelReason { get; private set; }

		public void Cancel(Exception reason)
		{
			CancelReason = reason ?? new OperationCanceledException();
		}
	}
}
