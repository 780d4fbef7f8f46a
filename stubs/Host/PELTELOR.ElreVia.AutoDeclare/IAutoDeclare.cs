// Stands in for the host framework's IAutoDeclare.
using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
	public interface IAutoDeclare
	{
		string Name { get; }
	}
}
