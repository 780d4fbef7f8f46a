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
	}
}
