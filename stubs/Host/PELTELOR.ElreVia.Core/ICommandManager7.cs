// Stands in for the host framework's ICommandManager7.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface ICommandManager7 : ICommandManager4
	{
		event EventHandler<CommandExceptionEventArgs> CommandRaisedException;
	}
}
