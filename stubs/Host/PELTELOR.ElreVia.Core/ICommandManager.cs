// Stands in for the host framework's ICommandManager.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface ICommandManager
	{
		void ExecuteStandardCommand(Guid commandGuid, bool bContextMenu);

		void ExecuteListCommand(Guid commandGuid, int nIndex, bool bContextMenu);

		Commands.ICommand[] GetCommands(Guid categoryGuid);

		Commands.ICommand[] Commands { get; }

		Commands.ICommand GetBatchCommand(string[] tokens);

		Commands.ICommand GetCommand(Guid commandGuid);
	}
}
