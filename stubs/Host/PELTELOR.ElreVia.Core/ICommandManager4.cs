// Stands in for the host framework's ICommandManager4.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface ICommandManager4 : ICommandManager3
	{
		bool CheckPermission(Guid commandGuid, bool bPrompt);
	}
}
