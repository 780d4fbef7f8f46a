// Stands in for the host framework's IProjects5.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface IProjects5 : IProjects
	{
		event EventHandler<QueryProjectConcurrentlyUsedEventArgs> QueryProjectConcurrentlyUsed;
	}
}
