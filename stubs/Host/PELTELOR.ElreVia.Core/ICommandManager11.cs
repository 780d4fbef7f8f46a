// Stands in for the host framework's ICommandManager11.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface ICommandManager11 : ICommandManager7
	{
		event EventHandler<QueryCommandEnabledEventArgs> QueryCommandEnabled;
	}
}
