// Stands in for the host framework's ICommandManager2.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface ICommandManager2 : ICommandManager
	{
		void ExecuteCommand(Guid commandGuid, params string[] arguments);
	}
}
