// Stands in for the host framework's ICommandManager.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface ICommandManager
	{
	}
}
