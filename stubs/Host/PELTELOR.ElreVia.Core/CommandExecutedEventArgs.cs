// Stands in for the host framework's CommandExecutedEventArgs.
using System;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core
{
	public class CommandExecutedEventArgs : AbstractCommandExecutionEventArgs
	{
		public CommandExecutedEventArgs(ICommand command, Guid commandGuid, string[] batchArguments)
			: base(command, commandGuid, batchArguments)
		{
		}
	}
}
