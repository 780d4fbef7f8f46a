// Stands in for the host framework's IProjectStructure2.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IProjectStructure2 : IProjectStructure
	{
		event EventHandler<PSChangedEventArgs> TransactionCompleted;
	}
}
