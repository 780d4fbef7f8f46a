// Stands in for the host framework's CommandExceptionEventArgs.
using System;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core
{
	public class CommandExceptionEventArgs : CommandExecutedEventArgs
	{
		public CommandExceptionEventArgs(ICommand command, Guid commandGuid, string[] batchArguments, Exception exception)
			: base(command, commandGuid, batchArguments)
		{
			Exception = exception;
		}

		public Exception Exception { get; }

		/// <summary>
		/// Set once a handler has taken care of the exception, so that no message is shown for it.
		/// </summary>
		public bool MessageSuppressed { get; private set; }

		public void SuppressMessage()
		{
			MessageSuppressed = true;
		}
	}
}
