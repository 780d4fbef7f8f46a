// Stands in for the host framework's AbstractCommandExecutionEventArgs.
using System;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core
{
	public abstract class AbstractCommandExecutionEventArgs : EventArgs
	{
		protected AbstractCommandExecutionEventArgs(ICommand command, Guid commandGuid, string[] batchArguments)
		{
			Command = command;
			CommandGuid = commandGuid;
			BatchArguments = batchArguments;
		}

		public ICommand Command { get; }

		public Guid CommandGuid { get; }

		public string[] BatchArguments { get; }
	}
}
