// Stands in for the host framework's ICommandManager3.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface ICommandManager3 : ICommandManager2
	{
		string[] CreateStandardCommandBatchArguments(Guid commandGuid, bool bContextMenu);

		bool GetCommandEnabled(Guid commandGuid);

		event EventHandler<CommandExecutingEventArgs> CommandExecuting;

		event EventHandler<CommandExecutedEventArgs> CommandExecuted;
	}
}
