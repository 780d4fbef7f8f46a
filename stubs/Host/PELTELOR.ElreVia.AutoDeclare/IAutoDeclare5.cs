// Stands in for the host framework's IAutoDeclare5.
using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
	public interface IAutoDeclare5 : IAutoDeclare
	{
		string OriginalName { get; }
	}
}
