// Stands in for the host framework's IBP4.
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
	public interface IBP4 : IBP
	{
		string CodeToExecute { get; set; }

		bool Watchpoint { get; }
	}
}
